-- Hipster: das Bild fällt durch, wenn eine Bedingung zutrifft.
addCriteria("score.brushStrokes < 0.04", {"Ist das fertig? Ich sehe fast nichts.", "Ein Strich? Das kann mein Baguette auch."})
addCriteria("score.colorComplexity < 0.005", {"Da ist ja nichts drauf.", "Wo ist denn das Bild?"})

bidDialogue = {"Großartig! Ich nehme es.", "Das hänge ich über meinen Backofen.", "Gefällt mir. Hier mein Angebot."}

function initialize()
    sys.log("Hipster persona ready")
end

function onEvaluatePainting(score, res)
    if res.buying then
        -- ein wenig feilschen
        res.bid = res.bid * random.range(0.85, 1.05)
    end
    return res
end
