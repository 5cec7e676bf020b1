-- Aristocrat: the painting fails a criterion when its condition is true.
addCriteria("score.brushTime < 0.05", {"Rushed. How common.", "One does not hurry art."})
addCriteria("score.originality < 0.2", {"My cousin owns one just like it.", "How very ordinary."})

bidDialogue = {"It will do for the east wing.", "Charming. Name your price. No, I name mine."}

function initialize()
    sys.log("Aristocrat persona ready")
end

function onEvaluatePainting(score, res)
    if res.buying then
        -- old money, generous
        res.bid = res.bid * random.range(1.1, 1.5)
    end
    return res
end
