/*
 * Checks music, blinking, movement blocking, the navigation arrow and the idle state by building
 * objects and advancing frames and fixed steps.
 */
using UnityEngine;
using Xunit;

public class EffectsTests {
    [Fact]
    public void MusicPlaysItsPlaylistRoundAndTogglesWithADebounce() {
        Engine.Reset();
        Engine.Step(1);
        MusicPlayer music = null;
        Engine.Build(() => {
            music = new GameObject("Music").AddComponent<MusicPlayer>();
            music.playlist = new[] { new AudioClip { name = "A", length = 1 }, new AudioClip { name = "B", length = 1 } };
            music.GetComponent<AudioSource>().clip = music.playlist[1];
        });
        // The source was given clip B, yet it plays A after the first frame. With 1 s clips, 1.05
        // s moves on to B and another 1 s wraps back to A.
        AudioSource source = music.GetComponent<AudioSource>();
        Engine.Frame();
        Assert.Equal("A", source.clip.name);
        Engine.Step(1.05f);
        Assert.Equal("B", source.clip.name);
        Engine.Step(1);
        Assert.Equal("A", source.clip.name);
        // Two toggles in a row leave the music stopped, so the second falls within the debounce; a
        // toggle 0.6 s later works.
        music.SwitchEnableState();
        music.SwitchEnableState();
        Assert.False(source.isPlaying);
        Engine.Step(0.6f);
        music.SwitchEnableState();
        Assert.True(source.isPlaying);
    }

    [Fact]
    public void BlinkerBlinksAndBlockerHoldsThrottleAndBrake() {
        Engine.Reset();
        // Built outside Engine.Build, the blinker wakes at once. Its light turns on within 0.55 s
        // and off within the next 0.5 s.
        LightBlinker blinker = new GameObject("Blinker").AddComponent<LightBlinker>();
        Light light = blinker.GetComponent<Light>();
        Assert.False(light.enabled);
        Engine.Step(0.55f);
        Assert.True(light.enabled);
        Engine.Step(0.5f);
        Assert.False(light.enabled);

        MovementBlocker blocker = new GameObject("Car").AddComponent<MovementBlocker>();
        EVP.VehicleController car = blocker.GetComponent<EVP.VehicleController>();
        blocker.throttleBlocked = blocker.brakeBlocked = true;
        car.throttleInput = 1;
        Engine.Frame();
        Assert.Equal((0f, 1f), (car.throttleInput, car.brakeInput));
    }

    [Fact]
    public void NavigatorTurnsToItsTargetAndHidesWithoutOne() {
        Engine.Reset();
        NavigationTransform navigator = null;
        Engine.Build(() => {
            navigator = new GameObject("Navigator").AddComponent<NavigationTransform>();
            navigator.navigatorRect = (RectTransform)new GameObject("Arrow", typeof(RectTransform)).transform;
        });
        Assert.False(navigator.navigatorRect.gameObject.activeSelf);
        // Facing 90 degrees points forward along +x, so a target at (0, 0, -10) lies a quarter
        // turn to the right; the arrow's z angle must then be 270.
        navigator.transform.eulerAngles = new Vector3(0, 90, 0);
        navigator.Target = new GameObject("Target").transform;
        navigator.target.position = new Vector3(0, 0, -10);
        Engine.Frame();
        Assert.True(navigator.navigatorRect.gameObject.activeSelf);
        Assert.Equal(270, navigator.navigatorRect.localEulerAngles.z, 3);
    }

    [Fact]
    public void IdleAnimationPicksAState() {
        Engine.Reset();
        RandomIdleAnimationController idle = null;
        Engine.Build(() => {
            idle = new GameObject("Idle").AddComponent<RandomIdleAnimationController>();
            idle.maxStates = 3;
            // -1 is outside 0 to maxStates - 1, so a value in range shows a state was picked.
            idle.GetComponent<Animator>().SetInteger("state", -1);
        });
        Assert.InRange(idle.GetComponent<Animator>().GetInteger("state"), 0, 2);
    }
}
