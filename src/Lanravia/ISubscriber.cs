/*
 * Delivers a subject to every concrete ISubscriber<T> in this assembly. The types are scanned on
 * each publish, and a new subscriber is made for each one. Subscribers run in turn in reflection
 * order, and each is traced by its key.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace Lanravia
{
    /// <summary>
    /// 订阅者：接收某一类主题（如保存的栏目类型）
    /// </summary>
    public abstract class ISubscriber<T>
    {
        /// <summary>
        /// 订阅者名称
        /// </summary>
        public abstract string GetKey();

        /// <summary>
        /// 处理主题
        /// </summary>
        public abstract void Accept(T subject);
    }

    /// <summary>
    /// 发布主题给该类型的所有订阅者（程序集中 ISubscriber&lt;T&gt; 的实现）
    /// </summary>
    public static class SubscriberManager
    {
        public static void Publish<T>(T subject)
        {
            var subscribers = typeof(SubscriberManager).Assembly.GetTypes()
                .Where(t => !t.IsAbstract && typeof(ISubscriber<T>).IsAssignableFrom(t));
            foreach (var type in subscribers)
            {
                var subscriber = (ISubscriber<T>)Activator.CreateInstance(type);
                Trace.TraceInformation("发布 " + typeof(T).Name + " 给订阅者 " + subscriber.GetKey());
                // An exception from one subscriber ends the loop, so later subscribers do not
                // receive the subject.
                subscriber.Accept(subject);
            }
        }
    }
}
