-- Punk: the painting fails a criterion when its condition is true.
addCriteria("score.brushStrokes < 0.1", {"Boring! Paint more!", "Where is the noise?"})
addCriteria("score.brushLength < 0.02", {"Tiny dabs. Be bold!", "Little strokes for little people."})

bidDialogue = {"That is loud. I want it!", "Raw and rude. Take my money."}

function initialize()
    sys.log("Punk persona ready")
end

function onEvaluatePainting(score, res)
    if res.buying then
        -- punks are moody
        res.bid = res.bid * random.range(0.7, 1.3)
    end
    return res
end
