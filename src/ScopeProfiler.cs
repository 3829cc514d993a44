using System;
using Debug = UnityEngine.Debug;
using UnityEngine;
using Stopwatch = System.Diagnostics.Stopwatch;

/// <summary>
///     Provides a monobehavior that holds current scopes and profiles them
/// </summary>
public class ScopeProfiler : MonoBehaviour
{
    /// <summary>
    ///     Gets the Singleton of this class
    /// </summary>
    public static ScopeProfiler Instance
    {
        // Always returns null, so callers must cope with no instance. StartScope and StopScope
        // have empty bodies, and Dispose on a ProfileScope does nothing.
        get { return null; }
    }

    /// <summary>
    ///     Records the start of a scope
    /// </summary>
    /// <param name="scope"></param>
    public static void StartScope(ProfileScope scope)
    {
    }

    /// <summary>
    ///     Records a scope in the profiling
    /// </summary>
    /// <param name="scope"></param>
    /// <param name="milliseconds"></param>
    public static void StopScope(ProfileScope scope, double milliseconds)
    {
    }
}

/// <summary>
///     Represents a profiling scope
/// </summary>
public class ProfileScope : IDisposable
{
    /// <summary>
    ///     Disposes of this scope
    /// </summary>
    public void Dispose()
    {
    }
}
