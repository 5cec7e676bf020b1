-- Expressionist: the painting fails a criterion when its condition is true.
addCriteria("score.brushVelocity < 0.03", {"Where is the feeling?", "So careful. So dead."})
addCriteria("score.brushLength < 0.1", {"Bigger gestures! More life!", "It does not scream."})

bidDialogue = {"I feel it in my stomach! Mine!", "Wild! I must have it."}

function initialize()
    sys.log("Expressionist persona ready")
end

function onEvaluatePainting(score, res)
    if res.buying then
        -- pays for speed
        res.bid = res.bid * (1 + score.brushVelocity * 0.5)
    end
    return res
end
