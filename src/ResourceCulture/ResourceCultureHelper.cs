/*
 * Keeps process-wide static state for localization: an optional resource assembly and one cached
 * CultureManager with the id or name it was loaded for. It also holds the system default cultures,
 * read once through GetSystemDefaultLCID, and the thread cultures saved before a switch. The id
 * and name lookups reuse the cached manager until the requested key changes, then build a new one,
 * falling back to id 1 or "en-US" when Loaded reports failure. SetCulture and RestoreCulture must
 * be called in that order, and only one switch can be undone because a second SetCulture
 * overwrites the saved pair.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Runtime.InteropServices;
using Autodesk.Common.AResourcesControl;

namespace ResourceCulture
{
    internal class ResourceCultureHelper
    {
        #region Private Fields

        /// <summary>
        /// Null until assigned; the ResourceAssembly getter substitutes the executing assembly
        /// without storing it, so a later assignment still takes effect.
        /// </summary>
        private static Assembly m_ResourceAssembly;
        private static CultureManager m_CultureManager;
        /// <summary>
        /// Starts at -1 so the first GetCultureManagerById call with any other id loads. The id and
        /// name paths share m_CultureManager, so a load by name replaces the manager returned for
        /// an unchanged id.
        /// </summary>
        private static long m_CultureId = -1;
        private static string m_CultureName = "";
        private static CultureInfo m_DefaultUICulture = null;
        private static CultureInfo m_DefaultCulture = null;
        private static CultureInfo m_SavedUICulture = null;
        private static CultureInfo m_SavedCulture = null;

        #endregion //Private Fields

        [DllImport("kernel32.dll", EntryPoint = "GetSystemDefaultLCID")]
        private static extern IntPtr GetSystemDefaultLCID();

        #region Public Static Properties

        /// <summary>
        /// Сборка с ресурсами
        /// </summary>
        public static Assembly ResourceAssembly
        {
            get
            {
                if (m_ResourceAssembly == null)
                {
                    return Assembly.GetExecutingAssembly();
                }
                return m_ResourceAssembly;
            }
            set
            {
                m_ResourceAssembly = value;
            }
        }

        /// <summary>
        /// Языковое окружение системы по умолчанию
        /// </summary>
        public static CultureInfo DefaultCulture
        {
            get
            {
                // Built once and cached; if the system LCID cannot form a CultureInfo, the calling
                // thread's culture at first access is kept, even if SetCulture had changed it.
                if (m_DefaultCulture == null)
                {
                    try
                    {
                        m_DefaultCulture = new CultureInfo((int)GetSystemDefaultLCID());
                    }
                    catch (Exception)
                    {
                        m_DefaultCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
                    }
                }
                return m_DefaultCulture;
            }
        }

        /// <summary>
        /// Языковое окружение интерфейса по умолчанию
        /// </summary>
        public static CultureInfo DefaultUICulture
        {
            get
            {
                if (m_DefaultUICulture == null)
                {
                    try
                    {
                        m_DefaultUICulture = new CultureInfo((int)GetSystemDefaultLCID());
                    }
                    catch (Exception)
                    {
                        m_DefaultUICulture = System.Threading.Thread.CurrentThread.CurrentUICulture;
                    }
                }
                return m_DefaultUICulture;
            }
        }

        #endregion //Public Static Properties

        #region Public Static Methods

        public static CultureManager GetCultureManager()
        {
            // Returns whatever any of the methods below loaded last, or null before the first
            // load.
            return m_CultureManager;
        }

        public static CultureManager GetCultureManagerById(long id)
        {
            // The id is recorded before loading, so after a fallback to id 1 the requested id
            // still counts as current and is not retried.
            if (id != m_CultureId)
            {
                m_CultureId = id;
                return LoadCultureManager(id);
            }
            if (ReferenceEquals(m_CultureManager, null))
            {
                m_CultureManager = new CultureManager(ResourceAssembly, id);
                if (!m_CultureManager.Loaded())
                {
                    m_CultureManager = new CultureManager(ResourceAssembly, 1L);
                }
            }
            return m_CultureManager;
        }

        public static CultureManager LoadCultureManager(long id)
        {
            m_CultureManager = new CultureManager(ResourceAssembly, id);
            if (!m_CultureManager.Loaded())
            {
                m_CultureManager = new CultureManager(ResourceAssembly, 1L);
            }
            return m_CultureManager;
        }

        public static CultureManager GetCultureManagerByName(string name)
        {
            // Also reloads when the stored name differs from the thread's CurrentUICulture name:
            // with UI culture "en-US", repeated calls with "fr-FR" each build a new manager.
            if (name != m_CultureName || m_CultureName != System.Threading.Thread.CurrentThread.CurrentUICulture.Name)
            {
                m_CultureName = name;
                return LoadCultureManagerByName(name);
            }
            if (ReferenceEquals(m_CultureManager, null))
            {
                m_CultureManager = new CultureManager(ResourceAssembly, name);
                if (!m_CultureManager.Loaded())
                {
                    m_CultureManager = new CultureManager(ResourceAssembly, "en-US");
                }
            }
            return m_CultureManager;
        }

        public static CultureManager LoadCultureManagerByName(string name)
        {
            m_CultureManager = new CultureManager(ResourceAssembly, name);
            if (!m_CultureManager.Loaded())
            {
                m_CultureManager = new CultureManager(ResourceAssembly, "en-US");
            }
            return m_CultureManager;
        }

        /// <summary>
        /// Смена языкового окружения
        /// </summary>
        public static void SetCulture(string language)
        {
            m_SavedUICulture = System.Threading.Thread.CurrentThread.CurrentUICulture;
            m_SavedCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
            // The second argument lets user overrides of the system settings apply; an unknown
            // language throws before the thread cultures change, though the saved pair is already
            // overwritten.
            System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(language, true);
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo(language, true);
        }

        /// <summary>
        /// Возврат языкового окружения
        /// </summary>
        
        public static void RestoreCulture()
        {
            // The saved values are static while cultures are per thread, so this restores the
            // right values only on the thread that called SetCulture.
            System.Threading.Thread.CurrentThread.CurrentUICulture = m_SavedUICulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = m_SavedCulture;
        }
        #endregion //Public Static Methods
    }
}
