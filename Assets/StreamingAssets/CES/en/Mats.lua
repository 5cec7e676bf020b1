-- Mats: the painting fails a criterion when its condition is true.
addCriteria("score.brushVelocity > 0.8", {"So hasty. Where is the calm?", "Too rushed for my taste."})
addCriteria("score.colorComplexity > 0.6", {"Far too busy.", "So many colours, my eyes hurt."})

bidDialogue = {"Calm and quiet. I will buy it.", "This is restful. I make you an offer."}

function initialize()
    sys.log("Mats persona ready")
end

function onEvaluatePainting(score, res)
    if res.buying then
        -- pays a bit more with fame
        res.bid = res.bid * (1 + fame * 0.5)
    end
    return res
end
