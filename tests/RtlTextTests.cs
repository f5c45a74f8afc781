/*
 * Checks that UIRTLText leaves a label's text as it was set, even after frames run, and that
 * RtlText2 keeps each comma and full stop next to its own word.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The right-to-left labels: UIRTLText on a label, and RtlText2's wrapped text.
/// </summary>
public class RtlTextTests : GameTest
{
    [Fact]
    public void ALabelKeepsItsTextAndARightToLeftTextItsPunctuation()
    {
        Text label = new GameObject("label").AddComponent<Text>();
        label.text = "سلام دنیا";
        label.gameObject.AddComponent<UIRTLText>();
        // Two frames let the component's per-frame update run before the text is read back.
        EngineHost.Frame();
        EngineHost.Frame();
        Assert.Equal("سلام دنیا", label.text);

        RtlText2 text = new GameObject("rtl").AddComponent<RtlText2>();
        text.rectTransform.sizeDelta = new Vector2(1000, 100);
        text.text = "سلام, دنیا. خوب";
        Assert.Contains("سلام,", text.text);
        Assert.Contains("دنیا.", text.text);
    }
}
