/*
 * Triggers garbage collection when the managed heap is large but nearly full, and relays
 * low-memory warnings as an event. Awake starts a 0.1 s unscaled timer, and Tick collects only if
 * at least 8 s of unscaled time have passed since the last collection. The static GCCollect
 * records that time in the shared _lastGCTime. Calls from elsewhere, such as LoadNewLevel,
 * therefore also reset the 8 s spacing.
 */
using UnityEngine;
using System;
using UnityEngine.Profiling;


public class MemoryManager : Singleton<MemoryManager> {
    private const float MIN_GC_INTERVAL = 8;
    private static float _lastGCTime = 0;
    /// <summary>
    /// 30 MiB, which is 31,457,280 bytes.
    /// </summary>
    private const int MIN_HEAP_SIZE = 30 * 1024 * 1024;
    /// <summary>
    /// 2 MiB, which is 2,097,152 bytes.
    /// </summary>
    private const int MIN_FREE_HEAP_SIZE = 2 * 1024 * 1024;
    private const int IOS_LOW_MEMORY_SIZE = 512;
    /// <summary>
    /// Compared against SystemInfo.systemMemorySize, which Unity reports in megabytes.
    /// </summary>
    private const int ANDROID_LOW_MEMORY_SIZE = 1023;
    private bool _enableOptimize = false;

    public event Callback ReceivedMemoryWarningEvent;
    private TimerEvent _timer;

    private static uint GC_get_heap_size() {
        return (uint)Profiler.GetMonoHeapSizeLong();
    }

    private static uint GC_get_free_bytes() {
        // Free bytes are heap size minus used size, as the Profiler reports them.
        return (uint)(Profiler.GetMonoHeapSizeLong() - Profiler.GetMonoUsedSizeLong());
    }
    private static void setLibGCFreeSpaceDivisor(int divisor) {
    }

    /// <summary>
    /// Returns true regardless of _enableOptimize, so Awake always starts the timer.
    /// </summary>
    public bool EnableOptimize { get { return true; } }

    protected override void Awake() {
        base.Awake();

        // Devices with at most 1023 MB of memory set _enableOptimize.
        int memorySize = SystemInfo.systemMemorySize;
        if (memorySize <= ANDROID_LOW_MEMORY_SIZE) {
            _enableOptimize = true;
        }

        if (EnableOptimize) {
            setLibGCFreeSpaceDivisor(16);

            if (Global.LOG) {
                Debug.Log(string.Format("MemorySize: {0}, Enable memory optimize: setLibGCFreeSpaceDivisor: 16", memorySize));
            }

            _timer = Singleton<TimerEventMgr>.Instance.Add(0f, Tick, 0, 0.1f, TimeType.Unscaled);
        }
    }

    protected override void OnDestroy() {
        if (_timer != null) {
            _timer.Cancel();
            _timer = null;
        }

        base.OnDestroy();
    }

    private void Tick() {
        // For example, with a 40 MiB heap and 39 MiB used, free is 1 MiB. That is under 2 MiB, and
        // the heap is over 30 MiB, so a collection runs if the last one was more than 8 s ago.
        if (Time.unscaledTime - _lastGCTime > MIN_GC_INTERVAL
            && GC_get_heap_size() > MIN_HEAP_SIZE
            && GC_get_free_bytes() < MIN_FREE_HEAP_SIZE) {
            GCCollect();
        }
    }

    /// <summary>
    /// Logs a warning and raises ReceivedMemoryWarningEvent for any subscribers.
    /// </summary>
    public void ReceivedMemoryWarning(string message) {
        Debug.LogWarning("Memory Manager RECEIVED LOW MEMORY WARNING!");

        if (ReceivedMemoryWarningEvent != null) {
            ReceivedMemoryWarningEvent();
        }
    }

    public static void GCCollect() {
        float startTime = Time.realtimeSinceStartup;
        // Used size in KiB before the collection, kept so the log can report how much was
        // released.
        float monoUsed1 = Profiler.GetMonoUsedSizeLong() / 1024.0f;

        System.GC.Collect();
        _lastGCTime = Time.unscaledTime;

        if (Global.LOG) {

            float monoUsed = Profiler.GetMonoUsedSizeLong() / 1024.0f;
            float monoHeap = Profiler.GetMonoHeapSizeLong() / 1024.0f;
            float totalAllocate = Profiler.GetTotalAllocatedMemoryLong() / 1024.0f;
            float totalReserved = Profiler.GetTotalReservedMemoryLong() / 1024.0f;

            Debug.Log(string.Format("GCCollect: monoUsed: {0}, monoHeap: {1}, totalAllocate: {2}, totalReserved: {3}, released {4}, cost: {5}"
                                    , monoUsed, monoHeap, totalAllocate, totalReserved
                                    , monoUsed1 - monoUsed, Time.realtimeSinceStartup - startTime));
        }
    }
}
