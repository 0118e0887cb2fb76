/*
 * Lazy singleton for each type: the first read of Instance creates T through its parameterless
 * constructor and calls InitSingleton, and later reads return that same object.
 */
namespace HotFix
{
    public abstract class HotFixSingleton<T> where T : HotFixSingleton<T>, new()
    {
        private static T m_aInstance;
        public static T Instance
        {
            get
            {
                if (m_aInstance == null)
                {
                    m_aInstance = new T();
                    m_aInstance.InitSingleton();
                }
                return m_aInstance;
            }
        }
        protected virtual void InitSingleton()
        {

        }
    }
}
