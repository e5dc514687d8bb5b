// Stand-in for the device vibration plug-in: a device is not rebuilt, so a vibration is written to the output.
public static class Vibration
{
    public static void Vibrate(long milliseconds)
    {
        System.Console.WriteLine("Vibrate: " + milliseconds + " ms");
    }
}
