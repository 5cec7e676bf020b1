-- Designer: the painting fails a criterion when its condition is true.
addCriteria("score.brushLength < 0.05", {"No clean lines at all.", "Where is the shape?"})
addCriteria("score.originality < 0.1", {"I have seen this in every shop.", "Not new. Not for me."})

bidDialogue = {"That would sell as a poster. Deal.", "Clean and new. I buy it."}

function initialize()
    sys.log("Designer persona ready")
end

function onEvaluatePainting(score, res)
    if res.buying then
        -- pays for originality
        res.bid = res.bid * (1 + score.originality * 0.5)
    end
    return res
end
