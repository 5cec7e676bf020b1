-- Hipster: the painting fails a criterion when its condition is true.
addCriteria("score.brushStrokes < 0.04", {"Is it finished? I see almost nothing.", "One stroke? My baguette could do that."})
addCriteria("score.colorComplexity < 0.005", {"It is all empty.", "Where is the picture?"})

bidDialogue = {"Formidable! I will take it.", "That goes right above my bread oven.", "I like it. Here is my offer."}

function initialize()
    sys.log("Hipster persona ready")
end

function onEvaluatePainting(score, res)
    if res.buying then
        -- a little haggling
        res.bid = res.bid * random.range(0.85, 1.05)
    end
    return res
end
