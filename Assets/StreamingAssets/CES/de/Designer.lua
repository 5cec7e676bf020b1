-- Designer: das Bild fällt durch, wenn eine Bedingung zutrifft.
addCriteria("score.brushLength < 0.05", {"Keine klaren Linien.", "Wo ist die Form?"})
addCriteria("score.originality < 0.1", {"Das gibt es in jedem Laden.", "Nicht neu. Nichts für mich."})

bidDialogue = {"Das verkauft sich als Plakat. Abgemacht.", "Klar und neu. Ich kaufe es."}

function initialize()
    sys.log("Designer persona ready")
end

function onEvaluatePainting(score, res)
    if res.buying then
        -- zahlt für Originalität
        res.bid = res.bid * (1 + score.originality * 0.5)
    end
    return res
end
