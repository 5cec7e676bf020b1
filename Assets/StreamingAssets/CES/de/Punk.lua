-- Punk: das Bild fällt durch, wenn eine Bedingung zutrifft.
addCriteria("score.brushStrokes < 0.1", {"Langweilig! Mal mehr!", "Wo ist der Krach?"})
addCriteria("score.brushLength < 0.02", {"Winzige Tupfer. Sei mutig!", "Kleine Striche für kleine Leute."})

bidDialogue = {"Das ist laut. Ich will es!", "Roh und frech. Nimm mein Geld."}

function initialize()
    sys.log("Punk persona ready")
end

function onEvaluatePainting(score, res)
    if res.buying then
        -- Punks sind launisch
        res.bid = res.bid * random.range(0.7, 1.3)
    end
    return res
end
