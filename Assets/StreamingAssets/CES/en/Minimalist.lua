-- Minimalist: the painting fails a criterion when its condition is true.
addCriteria("score.colorComplexity > 0.2", {"Too much. Less, please.", "Every extra colour is a mistake."})
addCriteria("score.brushStrokes > 0.4", {"Why so many strokes?", "Remove half of it, then we talk."})

bidDialogue = {"Almost nothing. Perfect.", "Pure. I will buy it."}

function initialize()
    sys.log("Minimalist persona ready")
end

function onEvaluatePainting(score, res)
    if res.buying then
        -- likes it emptier
        res.bid = res.bid * (1.2 - score.brushStrokes * 0.5)
    end
    return res
end
