/*
 * Runs every concrete IMySubmitJob in this assembly on a timer, one after another in reflection
 * order. Each job's time, success flag and message are stored in LastResults under the job type's
 * full name. A job that throws counts as a failure and carries the exception message. An
 * interlocked flag makes a tick that fires while a round is still running skip that round, so
 * rounds never overlap.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;

namespace Lanravia
{
    /// <summary>
    /// 定时任务
    /// </summary>
    public interface IMySubmitJob
    {
        /// <summary>
        /// 执行任务，返回是否成功与结果信息
        /// </summary>
        KeyValuePair<bool, string> Execute(string json = null);
    }

    /// <summary>
    /// 定时任务的运行：随应用启动，按间隔依次执行程序集中所有 IMySubmitJob，记下每次的结果
    /// </summary>
    public static class MySubmitJobRunner
    {
        /// <summary>
        /// Each Start replaces this timer and disposes the old one, so the old timer stops
        /// scheduling rounds.
        /// </summary>
        static Timer timer;
        static int running;

        /// <summary>
        /// 各任务最近一次的执行时间与结果
        /// </summary>
        public static ConcurrentDictionary<string, (DateTime time, bool success, string message)> LastResults { get; } = new ConcurrentDictionary<string, (DateTime, bool, string)>();

        public static void Start(TimeSpan interval)
        {
            timer?.Dispose();
            // The first round starts after one interval, not at once.
            timer = new Timer(_ => RunAll(), null, interval, interval);
        }

        /// <summary>
        /// 执行一轮（上一轮未结束时跳过）
        /// </summary>
        public static void RunAll()
        {
            if (Interlocked.Exchange(ref running, 1) == 1) return;
            try
            {
                foreach (var type in typeof(MySubmitJobRunner).Assembly.GetTypes().Where(t => !t.IsAbstract && typeof(IMySubmitJob).IsAssignableFrom(t)))
                {
                    KeyValuePair<bool, string> result;
                    // A new instance is made each round, so instance fields do not carry over
                    // between rounds. Execute gets no JSON.
                    try { result = ((IMySubmitJob)Activator.CreateInstance(type)).Execute(); }
                    catch (Exception e) { result = new KeyValuePair<bool, string>(false, e.Message); }
                    LastResults[type.FullName] = (TimeHelper.Now, result.Key, result.Value);
                    Trace.TraceInformation(type.Name + ": " + result.Value);
                }
            }
            finally { Interlocked.Exchange(ref running, 0); }
        }
    }
}
