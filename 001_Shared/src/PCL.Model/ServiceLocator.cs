/*
 * Maps each interface type to a factory function, so plugins are registered once and then fetched
 * by interface. The Add variants differ only in the factory they store: a shared instance made
 * now, a given instance, a shared instance made on first use, or a new instance for each call.
 * Registering the same interface again replaces the earlier factory. All access to the map goes
 * through one lock.
 */
using System;
using System.Collections.Generic;
using Eclipse.Plugin.Crypto;
using Eclipse.Plugin.FileSystem;
using Eclipse.Plugin.Logging;
using Eclipse.Plugin.Network;
using Eclipse.Plugin.Threading;

namespace Eclipse.Plugin
{
    /// <summary>
    /// The registry of the platform's plugins, by the interface they implement
    /// </summary>
    public static class ServiceLocator
    {
        private static readonly object locker = new object();
        /// <summary>
        /// Keyed by the interface type I, not the concrete type, so Get must ask for the interface.
        /// </summary>
        private static readonly Dictionary<Type, Func<object>> factories = new Dictionary<Type, Func<object>>();

        /// <summary>
        /// One instance, made now.
        /// </summary>
        public static void Add<I, T>() where T : I, new()
        {
            object instance = new T();
            Register<I>(() => instance);
        }

        /// <summary>
        /// One instance, the one given.
        /// </summary>
        public static void Add<I, T>(T instance) where T : I
        {
            Register<I>(() => instance);
        }

        /// <summary>
        /// One instance, made when first asked for.
        /// </summary>
        public static void AddOnDemand<I, T>() where T : I, new()
        {
            // Lazy's default mode is thread-safe, so concurrent first calls still build only one
            // instance.
            var instance = new Lazy<object>(() => new T());
            Register<I>(() => instance.Value);
        }

        /// <summary>
        /// A new instance each time it is asked for.
        /// </summary>
        public static void AddAlwaysNew<I, T>() where T : I, new()
        {
            Register<I>(() => new T());
        }

        public static T Get<T>()
        {
            Func<object> factory;
            lock (locker)
            {
                // An unregistered type gives default(T), which is null for interfaces, and not an
                // error.
                if (!factories.TryGetValue(typeof(T), out factory)) return default(T);
            }
            // The factory runs outside the lock, so a slow constructor, on each call or on first
            // lazy use, does not block other lookups.
            return (T)factory();
        }

        public static bool Contains<T>()
        {
            lock (locker)
            {
                return factories.ContainsKey(typeof(T));
            }
        }

        /// <summary>
        /// After Clear, every Get returns the default until plugins are added again.
        /// </summary>
        public static void Clear()
        {
            lock (locker)
            {
                factories.Clear();
            }
        }

        /// <summary>
        /// Each of these properties looks the plugin up again on every read.
        /// </summary>
        public static ILogger Logger { get { return Get<ILogger>(); } }

        public static ILocalFile LocalFile { get { return Get<ILocalFile>(); } }

        public static IReachability Reachability { get { return Get<IReachability>(); } }

        public static IThreadHelper ThreadHelper { get { return Get<IThreadHelper>(); } }

        public static ISignatureVerifier SignatureVerifier { get { return Get<ISignatureVerifier>(); } }

        private static void Register<I>(Func<object> factory)
        {
            lock (locker)
            {
                factories[typeof(I)] = factory;
            }
        }
    }
}
