-- Aristocrat: das Bild fällt durch, wenn eine Bedingung zutrifft.
addCriteria("score.brushTime < 0.05", {"Gehetzt. Wie gewöhnlich.", "Kunst eilt man nicht."})
addCriteria("score.originality < 0.2", {"Mein Vetter hat genau so eins.", "Wie gewöhnlich."})

bidDialogue = {"Das passt in den Ostflügel.", "Reizend. Ich nenne meinen Preis."}

function initialize()
    sys.log("Aristocrat persona ready")
end

function onEvaluatePainting(score, res)
    if res.buying then
        -- altes Geld, großzügig
        res.bid = res.bid * random.range(1.1, 1.5)
    end
    return res
end
