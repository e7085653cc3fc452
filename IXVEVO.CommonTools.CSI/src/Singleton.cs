using System;

namespace IXVEVO.CommonTools.CSI
{
    /// <summary>
    /// This abstract class defines the singleton pattern and providees static access to
    /// the singleton instance of whatever class is defined by the type argument "T".
    /// </summary>
    /// <remarks>
    /// BEWARE: All of the code in this class is necessary to make the new singleton pattern work.
    /// Therefore, any subclasses of Singleton should never (ever) override any of the logic in 
    /// here, even if (you think) you understand what it does. Instead, the corresponding inner class
    /// (in Singleton maintains localized twists to make the generic stuff (below) work.
    /// </remarks>
    public abstract class Singleton<T, TFactory>: ISingletonInstanceCreator<T> 
        where T : class
        where TFactory : ISingletonInstanceCreator<T>, new()
    {
        #region Public members

        /// <summary>
        /// Gets access singleton instance of this <see cref="Singleton{T, TFactory}"/>.
        /// </summary>
        public static T Instance
        {
            // The first access creates the instance through TFactory, and later accesses return
            // that same object.
            get { return SingletonInternal.Instance; }
        }

        /// <summary>
        /// This allows us to pass in the creation strategy required by concrete implementations of the singleton.
        /// </summary>
        public abstract T CreateInstance();

        #endregion

        #region Protected members

        /// <summary>
        /// This is required in order to make derived singletons.
        /// </summary>
        protected Singleton()
        {
        }

        /// <summary>
        /// Lets us reset the internal singleton.
        /// </summary>
        /// <remarks>
        /// This method should never be called from a multi-threaded context, but only from within
        /// single-threaded unit tests that absolutely need to reset the singleton. Otherwise, there
        /// is no reason for this method. This ain't a pattern!
        /// </remarks>
        protected static void DangerousReset()
        {
            // Clears the stored instance so the next Instance access builds a new one.
            SingletonInternal.DangerousReset();
        }

        #endregion

        #region Private members

        /// <summary>
        /// This class is used to define the actual singleton behavior for
        /// this abstract class Singleton necessary to expose the public static member (Instance). See the 
        /// class description for Singleton for more information.
        /// </summary>
        private static class SingletonInternal
        {
            #region Internal members

            /// <summary>
            /// Gets the single instance of this Singleton. If it is null, the singleton gets created.
            /// </summary>
            internal static T Instance
            {
                // These statics belong to the closed generic type, so each Singleton<T, TFactory>
                // pair has its own instance, flag and lock.
                get
                {
                    // This unlocked check skips the lock once the instance exists. Because
                    // mInstance is volatile, this read sees an instance only after it has been
                    // fully assigned.
                    if (null == mInstance)
                    {
                        lock (mLock)
                        {
                            System.Diagnostics.Debug.Assert(mCreating == false, "A circular dependency was detected!");

                            // Monitor locks are re-entrant, so a CreateInstance that reads
                            // Instance on the same thread gets here and receives null instead of
                            // recursing. The assert is absent from release builds, so there the
                            // null comes back silently.
                            if (mCreating)
                            {
                                return default(T);                            
                            }
                            
                            try
                            {
                                mCreating = true;

                                // Second check under the lock: two threads that both saw null must
                                // not both create an instance.
                                if (null == mInstance)
                                {
                                    // default(TFactory) is non-null only when TFactory is a value
                                    // type. Otherwise a new factory is built for each creation.
                                    var factory = default(TFactory) != null ? 
                                        default(TFactory) : new TFactory();

                                    // This is the callback for the singleton implementation.
                                    mInstance = factory.CreateInstance();
                                }
                            }
                            finally
                            {
                                // In finally so that a CreateInstance that throws leaves mInstance
                                // null and lets the next access try again.
                                mCreating = false;
                            }
                        }
                    }
                    return mInstance;
                }
            }

            /// <summary>
            /// This method is also used for testing.
            /// This (temporarily) sets the internals all back to the state to create a new instance from 
            /// a bona fide call (eg. as opposed to a recursive call). This lets us test the creation 
            /// logic as well using stubs or mocks.
            /// </summary>
            internal static void DangerousReset()
            {
                // Uses the creation lock, so a reset cannot interleave with a creation running on
                // another thread.
                lock (mLock)
                {
                    mInstance = null;
                    mCreating = false;
                }
            }

            #endregion

            #region Private members

            // This is (initialized to default value which) is the actual singleton instance.
            private static volatile T mInstance = null;

            // This is initialized to the default value (ie., false).
            private static bool mCreating = false;

            // Support for object synchronization between multiple threads.
            private static Object mLock = new object();

            #endregion
        }
        #endregion
    }
}
