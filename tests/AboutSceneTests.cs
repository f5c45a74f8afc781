using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class AboutSceneTests
{
    static void BuildAboutScene()
    {
        EngineHost.RegisterScene("AboutScene", () => new GameObject("AboutScene").AddComponent<AboutScene>());
        EngineHost.RegisterScene("mainMenuScene", () => new GameObject("Menu"));
        EngineHost.LoadScene("AboutScene");
    }

    [Fact]
    public void ReturnsToTheMenuAfterItsDurationOrOnBack()
    {
        EngineHost.Reset();
        BuildAboutScene();
        EngineHost.Run(22.5f);
        Assert.Equal("AboutScene", EngineHost.ActiveScene);
        EngineHost.Run(1f);
        Assert.Equal("mainMenuScene", EngineHost.ActiveScene);

        EngineHost.LoadScene("AboutScene");
        EngineHost.Frame();
        EngineHost.KeyDown(KeyCode.Escape);
        EngineHost.Run(0.1f);
        Assert.Equal("mainMenuScene", EngineHost.ActiveScene);
    }
}
