-- The critic's review: one line chosen from what stands out in the painting.
function calculateLine(score)
    local title = context.score.name or ""
    if score.originality > 0.5 then
        return random.line({"'" .. title .. "' is like nothing I have seen. Paris will talk about you.", "Finally something new. '" .. title .. "' surprised me."})
    elseif score.colorComplexity > 0.3 then
        return random.line({"'" .. title .. "' is a feast of colour. A little loud, but alive.", "So many colours in '" .. title .. "'. You are not afraid."})
    elseif score.brushStrokes < 0.2 then
        return random.line({"'" .. title .. "' says a lot with very little.", "Few strokes, much nerve. '" .. title .. "' will be remembered."})
    else
        return random.line({"'" .. title .. "' is honest work. The city is ready for more.", "I expected less. '" .. title .. "' will do."})
    end
end
