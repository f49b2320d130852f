// Stand-in for AkSoundEngine, the Wwise sound engine: posting an event writes a line instead of playing a sound.
public static class AkSoundEngine
{
    public static void PostEvent(string eventName, UnityEngine.GameObject gameObject) =>
        System.Console.WriteLine($"[sound] {eventName} on {gameObject.name}");
}
