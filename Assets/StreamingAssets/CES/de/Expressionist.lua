-- Expressionist: das Bild fällt durch, wenn eine Bedingung zutrifft.
addCriteria("score.brushVelocity < 0.03", {"Wo ist das Gefühl?", "So vorsichtig. So tot."})
addCriteria("score.brushLength < 0.1", {"Größere Gesten! Mehr Leben!", "Es schreit nicht."})

bidDialogue = {"Das spüre ich im Bauch! Meins!", "Wild! Das muss ich haben."}

function initialize()
    sys.log("Expressionist persona ready")
end

function onEvaluatePainting(score, res)
    if res.buying then
        -- zahlt für Tempo
        res.bid = res.bid * (1 + score.brushVelocity * 0.5)
    end
    return res
end
