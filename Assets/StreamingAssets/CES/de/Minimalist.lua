-- Minimalist: das Bild fällt durch, wenn eine Bedingung zutrifft.
addCriteria("score.colorComplexity > 0.2", {"Zu viel. Weniger, bitte.", "Jede Farbe zu viel ist ein Fehler."})
addCriteria("score.brushStrokes > 0.4", {"Warum so viele Striche?", "Nimm die Hälfte weg, dann reden wir."})

bidDialogue = {"Fast nichts. Perfekt.", "Rein. Ich kaufe es."}

function initialize()
    sys.log("Minimalist persona ready")
end

function onEvaluatePainting(score, res)
    if res.buying then
        -- mag es leerer
        res.bid = res.bid * (1.2 - score.brushStrokes * 0.5)
    end
    return res
end
