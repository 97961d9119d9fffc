/*
 * Each test boots a bare scene holding one effect script on its own GameObject and starts it
 * through its Init method. Simulated time then moves forward with Host.Frame or Host.Wait, and the
 * test checks the state constant and the colour, position or scale the script drives at chosen
 * moments.
 */
using UnityEngine;
using Xunit;

// Button press colour and release, screen slide, text notice.
public class EffectsTests : GameTest
{
	[Fact]
	public void ButtonGoesToItsPressedColourAndBackToReleased()
	{
		ButtonStandardHandler button = null;
		Boot(() =>
		{
			GameObject go = new GameObject("button");
			go.AddComponent<MeshRenderer>();
			AudioManager audio = go.AddComponent<AudioManager>();
			// The button's object also carries an AudioManager, with one AudioSource filling both
			// its music and effects slots, and the menu assets are loaded before Init runs.
			audio.ASMusic = audio.ASSounds = go.AddComponent<AudioSource>();
			button = go.AddComponent<ButtonStandardHandler>();
		});
		AudioManager.LoadMenuAssets();
		button.Init(0);
		Assert.Equal(ButtonStandardHandler.PRESSED, button.state);
		// Stepping one frame at a time finds the moment the PRESSED phase ends, which must fall
		// between 0.25 s and 0.3 s of simulated time.
		while(button.state == ButtonStandardHandler.PRESSED)
			Host.Frame();
		Assert.InRange(Time.time, 0.25f, 0.3f);
		Assert.Equal(ButtonStandardHandler.WAITING, button.state);
		Assert.Equal(Color.cyan, button.renderer.material.color);
		// the pressed colour is held for 0.4 s
		Host.Wait(0.35f);
		Assert.Equal(Color.cyan, button.renderer.material.color);
		// After 0.35 s the colour is still cyan. After 0.45 s the button is RELEASED, back to
		// white and disabled.
		Host.Wait(0.1f);
		Assert.Equal(ButtonStandardHandler.RELEASED, button.state);
		Assert.Equal(Color.white, button.renderer.material.color);
		Assert.False(button.enabled);
	}

	[Fact]
	public void ScreenSlidesInAndEndsAtNone()
	{
		ScreenTransition slide = null;
		Boot(() =>
		{
			GameObject go = new GameObject("screen");
			slide = go.AddComponent<ScreenTransition>();
			slide.screenTransform = go.transform;
		});
		slide.Init(ScreenTransition.START_FADE_IN, 1, 4, 1);
		Host.Wait(0.1f);
		// After 0.1 s the x position is between 0.5 and 0.7, still partway along the slide. After
		// 0.4 s in all it sits exactly at 0 and the state is NONE.
		Assert.InRange(slide.screenTransform.position.x, 0.5f, 0.7f);
		Host.Wait(0.3f);
		Assert.Equal(0f, slide.screenTransform.position.x);
		Assert.Equal(ScreenTransition.NONE, slide.state);
	}

	[Fact]
	public void TextNoticeFadesInWaitsFadesOutAndEnds()
	{
		SimpleTextHandler notice = null;
		Boot(() =>
		{
			GameObject go = new GameObject("text");
			go.AddComponent<MeshRenderer>();
			notice = go.AddComponent<SimpleTextHandler>();
			notice.textTransform = go.transform;
			notice.type = 1;
			notice.waitTTL = 0.5f;
		});
		notice.Init(SimpleTextHandler.START_FADE_IN);
		Host.Wait(0.2f);
		Assert.Equal(SimpleTextHandler.START_FADE_IN, notice.state);
		// At 0.2 s the notice is still fading in and its scale x is between 2.5 and 3.5.
		Assert.InRange(notice.textTransform.localScale.x, 2.5f, 3.5f);
		Host.Wait(0.6f);
		Assert.Equal(SimpleTextHandler.COMPLETE_FADE_IN, notice.state);
		Assert.Equal(1f, notice.renderer.material.color.a);
		// By 0.8 s it is fully opaque in COMPLETE_FADE_IN. By 1.8 s in all it has ended: state
		// NONE, scale zero and renderer off.
		Host.Wait(1f);
		Assert.Equal(SimpleTextHandler.NONE, notice.state);
		Assert.Equal(Vector3.zero, notice.textTransform.localScale);
		Assert.False(notice.renderer.enabled);
	}
}
