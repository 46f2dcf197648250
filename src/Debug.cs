/*
 * Stands in for UnityEngine.Debug in global-namespace code. As a type in the global namespace it
 * is found before the UnityEngine.Debug imported by using directives. As a result, Debug.Log and
 * Debug.LogWarning calls in these files do nothing, while errors, exceptions, lines, rays, console
 * clearing and Break still pass through to Unity.
 */
using System;

public static class Debug
{
    public static void Log(string message)
    {
    }

    public static void Log(object message)
    {
    }

    public static void Log(object message, UnityEngine.Object context)
    {
    }

    public static void LogWarning(string message)
    {
    }

    public static void LogWarning(object message, UnityEngine.Object context)
    {
    }

    public static void LogError(string message)
    {
        UnityEngine.Debug.LogError(message);
    }

    public static void LogError(object message, UnityEngine.Object context)
    {
        UnityEngine.Debug.LogError(message, context);
    }

    public static void LogException(Exception exception)
    {
        UnityEngine.Debug.LogException(exception);
    }

    public static void LogException(Exception exception, UnityEngine.Object context)
    {
        UnityEngine.Debug.LogException(exception, context);
    }

    /// <summary>
    /// When no color is given, lines and rays are drawn in white.
    /// </summary>
    public static void DrawLine(UnityEngine.Vector3 start, UnityEngine.Vector3 end)
    {
        UnityEngine.Debug.DrawLine(start, end, UnityEngine.Color.white);
    }

    public static void DrawLine(UnityEngine.Vector3 start, UnityEngine.Vector3 end, UnityEngine.Color color)
    {
        UnityEngine.Debug.DrawLine(start, end, color);
    }

    public static void DrawRay(UnityEngine.Vector3 start, UnityEngine.Vector3 dir)
    {
        UnityEngine.Debug.DrawRay(start, dir, UnityEngine.Color.white);
    }

    public static void DrawRay(UnityEngine.Vector3 start, UnityEngine.Vector3 dir, UnityEngine.Color color)
    {
        UnityEngine.Debug.DrawRay(start, dir, color);
    }

    public static void ClearDeveloperConsole()
    {
        UnityEngine.Debug.ClearDeveloperConsole();
    }

    public static void Break()
    {
        UnityEngine.Debug.Break();
    }
}
