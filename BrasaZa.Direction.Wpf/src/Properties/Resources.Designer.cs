namespace BrasaZa.Direction.Wpf.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resources() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BrasaZa.Direction.Wpf.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string Direction_ActiveTags {
            get {
                return ResourceManager.GetString("Direction_ActiveTags", resourceCulture);
            }
        }
        
        public static string Direction_Entry {
            get {
                return ResourceManager.GetString("Direction_Entry", resourceCulture);
            }
        }
        
        public static string Direction_Exit {
            get {
                return ResourceManager.GetString("Direction_Exit", resourceCulture);
            }
        }
        
        public static string Direction_FirstSeen {
            get {
                return ResourceManager.GetString("Direction_FirstSeen", resourceCulture);
            }
        }
        
        public static string Direction_InactiveTags {
            get {
                return ResourceManager.GetString("Direction_InactiveTags", resourceCulture);
            }
        }
        
        public static string Direction_LastSeen {
            get {
                return ResourceManager.GetString("Direction_LastSeen", resourceCulture);
            }
        }
        
        public static string Direction_Octogon_Tooltip {
            get {
                return ResourceManager.GetString("Direction_Octogon_Tooltip", resourceCulture);
            }
        }
        
        public static string Direction_Read_Count {
            get {
                return ResourceManager.GetString("Direction_Read_Count", resourceCulture);
            }
        }
        
        public static string Direction_Report_Type {
            get {
                return ResourceManager.GetString("Direction_Report_Type", resourceCulture);
            }
        }
        
        public static string Direction_SecondsInView {
            get {
                return ResourceManager.GetString("Direction_SecondsInView", resourceCulture);
            }
        }
        
        public static string Direction_ShowcaseName {
            get {
                return ResourceManager.GetString("Direction_ShowcaseName", resourceCulture);
            }
        }
        
        public static string Direction_Status {
            get {
                return ResourceManager.GetString("Direction_Status", resourceCulture);
            }
        }
        
        public static string Direction_Tagged_Item {
            get {
                return ResourceManager.GetString("Direction_Tagged_Item", resourceCulture);
            }
        }
        
        public static string Direction_TotalTags {
            get {
                return ResourceManager.GetString("Direction_TotalTags", resourceCulture);
            }
        }
    }
}
