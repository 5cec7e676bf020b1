-- Die Kritik: eine Zeile, je nachdem, was am Bild auffällt.
function calculateLine(score)
    local title = context.score.name or ""
    if score.originality > 0.5 then
        return random.line({"'" .. title .. "' ist wie nichts, was ich kenne. Paris wird über dich reden.", "Endlich etwas Neues. '" .. title .. "' hat mich überrascht."})
    elseif score.colorComplexity > 0.3 then
        return random.line({"'" .. title .. "' ist ein Fest der Farben. Etwas laut, aber lebendig.", "So viele Farben in '" .. title .. "'. Du hast keine Angst."})
    elseif score.brushStrokes < 0.2 then
        return random.line({"'" .. title .. "' sagt viel mit sehr wenig.", "Wenige Striche, viel Mut. '" .. title .. "' bleibt in Erinnerung."})
    else
        return random.line({"'" .. title .. "' ist ehrliche Arbeit. Die Stadt will mehr.", "Ich habe weniger erwartet. '" .. title .. "' geht in Ordnung."})
    end
end
