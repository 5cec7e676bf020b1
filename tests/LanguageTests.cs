/*
 * Checks that the chosen language is applied and kept. Picking German in the settings dropdown
 * retranslates fields at once, and the choice survives a restart. The title card, expense names,
 * customer script, unlock notice, critic lines and review then all come out in German. A second
 * test loads a French translation with only two field ids. It checks that every field without an
 * entry keeps its earlier value, including an array element whose sibling is translated.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using Xunit;

public class LanguageTests : GameTest
{
    // What the screen showed over that many seconds, read once a second.
    string ScreensOver(int seconds)
    {
        // Takes one Screen() snapshot after each simulated second and joins them, so briefly shown
        // text such as a fading title card is still caught; ScreensOver(16) holds 16 snapshots.
        var seen = new StringBuilder();
        for (int i = 0; i < seconds; i++) { EngineHost.Run(1); seen.Append(Screen()); }
        return seen.ToString();
    }

    [Fact]
    public void TheChosenLanguageIsKeptAndSpokenByTheNoticesTheActTheCriticAndTheCustomers()
    {
        Do("click SettingsButton");
        Assert.Contains("dropdown LanguageDropdown \"English\" of [Deutsch, English]", Screen());
        Do("dropdown LanguageDropdown Deutsch");
        Assert.Equal("Verkäufe", Player.Instance.economy.PaintingsSalesCategoryName);
        Assert.Equal("Verkauf", Find<SpeechBubbleManager>().transactionTitle);

        // The next run loads the kept language and lists it as the chosen one.
        Restart();
        Assert.Equal("de", TranslationStore.Instance.currentKey);
        Do("click SettingsButton");
        Assert.Contains("dropdown LanguageDropdown \"Deutsch\" of [Deutsch, English]", Screen());

        Do("click ApplyButton", "click StartButton");
        Assert.Contains("text Title: Erster Akt", ScreensOver(16));
        WaitForScene("Act1.1");
        Assert.Equal(new[] { "Miete", "Wein", "Baguettes", "Farbe" }, Find<AgentSpawner>().playerExpenses.Select(e => e.name));

        // A painting on the wall: a new customer judges it with the German script.
        var painting = Painting.Create(new Mesh(), new Texture2D(1, 1), new PaintingScore { name = "Bild", valid = true, basePrice = 10 });
        Find<InteractablePainting>().container.PutPainting(painting);
        AICustomerPersona customer = null;
        // Polls for up to 40 simulated seconds until a customer exists; the extra half second
        // follows so the customer is settled before scriptPath is read.
        for (int i = 0; i < 40 && (customer = Find<AICustomerPersona>()) == null; i++) EngineHost.Run(1);
        EngineHost.Run(0.5f);
        Assert.Contains("/CES/de/", customer.scriptPath);
        // The dialogue chosen for the painting must appear verbatim in the German script file,
        // tying the judgement to that file.
        Assert.Contains(customer.EvaluatePainting(painting).dialogue, File.ReadAllText(customer.scriptPath));

        // The Mats' fame: the spray can's notice, the critic's lines and its German review.
        Player.Instance.AddFame(AICustomerPersona.Faction.Mats, 0.5f);
        var seen = ScreensOver(40);
        Assert.Contains("text Header: Werkzeug freigeschaltet", seen);
        Assert.Contains("text Content: Hm. Ich verstehe.", seen);
        Assert.Contains("text Title: Die Kritik", seen);
        Assert.Contains("text NextLevelButton/Text: Den Mats folgen", seen);
        // Either of two review lines naming the painting 'Bild' is accepted.
        Assert.Matches("text Review: ('Bild' sagt viel mit sehr wenig|Wenige Striche, viel Mut)", seen);
    }

    [Fact]
    public void AMissingKeyLeavesItsFieldAsItWas()
    {
        var notices = Find<SpeechBubbleManager>();
        var before = notices.transactionTitle;
        // The act title cards sit in a private field and are read through reflection; the array
        // reference is kept so changes made by the later translation load show through it.
        var acts = (TransitionText[])typeof(SceneTransitioner).GetField("transitionText", BindingFlags.Instance | BindingFlags.NonPublic)
            .GetValue(Find<SceneTransitioner>());
        var firstTitle = acts[0].title;
        // Each id is an object path, component and member; the '.1.' selects index 1 of
        // transitionText, which is why acts[0] must keep its title while acts[1] changes.
        EngineHost.RegisterAsset("Translation/fr", new TextAsset("<XmlTranslation>" +
            "<field id=\"DontDestroyOnLoad.Player.PlayerEconomy.PaintingsSalesCategoryName\">Ventes</field>" +
            "<field id=\"DontDestroyOnLoad.SceneTransitioner.SceneTransitioner.transitionText.1.title\">Acte II</field></XmlTranslation>"));
        TranslationStore.Instance.LoadTranslation("fr");
        Assert.Equal("Ventes", Player.Instance.economy.PaintingsSalesCategoryName);
        Assert.Equal(before, notices.transactionTitle);
        Assert.Equal("Acte II", acts[1].title);
        Assert.Equal(firstTitle, acts[0].title);
    }
}
