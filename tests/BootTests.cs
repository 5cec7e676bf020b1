/*
 * Checks the state just after the shared constructor boots the main scene: the player and scene
 * transitioner exist, English is selected, the menu content scene is loaded, the curtains opened,
 * and the menu takes clicks.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class BootTests : GameTest
{
    [Fact]
    public void BootLoadsTheSingletonsAndMenuContentAndOpensTheCurtains()
    {
        Assert.NotNull(Find<Player>());
        Assert.NotNull(Find<SceneTransitioner>());
        Assert.Equal("en", TranslationStore.Instance.currentKey);
        Assert.True(SceneManager.GetSceneByName("menuContent").isLoaded);
        Assert.Contains("RightCurtain opens", log.ToString());
        Assert.True(GameObject.Find("3DMainMenu").GetComponent<GraphicRaycaster>().enabled);
        Assert.Contains("button StartButton", Screen());
    }
}
