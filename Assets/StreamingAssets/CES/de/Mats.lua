-- Mats: das Bild fällt durch, wenn eine Bedingung zutrifft.
addCriteria("score.brushVelocity > 0.8", {"So hastig. Wo bleibt die Ruhe?", "Zu eilig für meinen Geschmack."})
addCriteria("score.colorComplexity > 0.6", {"Viel zu unruhig.", "So viele Farben, mir tun die Augen weh."})

bidDialogue = {"Ruhig und still. Ich kaufe es.", "Das ist erholsam. Ich mache ein Angebot."}

function initialize()
    sys.log("Mats persona ready")
end

function onEvaluatePainting(score, res)
    if res.buying then
        -- zahlt mit Ruhm etwas mehr
        res.bid = res.bid * (1 + fame * 0.5)
    end
    return res
end
