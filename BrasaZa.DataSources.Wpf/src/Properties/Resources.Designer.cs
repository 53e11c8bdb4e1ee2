namespace BrasaZa.DataSources.Wpf.Properties
{
    /// <summary>
    /// A strongly-typed resource class for looking up localized strings.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCode]
    public class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources()
        {
        }

        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new global::System.Resources.ResourceManager("BrasaZa.DataSources.Wpf.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        public static string AddDataSource_Cancel
        {
            get { return ResourceManager.GetString("AddDataSource_Cancel", resourceCulture); }
        }

        public static string AddDataSource_DataSourceKind
        {
            get { return ResourceManager.GetString("AddDataSource_DataSourceKind", resourceCulture); }
        }

        public static string AddDataSource_DefaultDataSourceType
        {
            get { return ResourceManager.GetString("AddDataSource_DefaultDataSourceType", resourceCulture); }
        }

        public static string AddDataSource_Description
        {
            get { return ResourceManager.GetString("AddDataSource_Description", resourceCulture); }
        }

        public static string AddDataSource_Hostname
        {
            get { return ResourceManager.GetString("AddDataSource_Hostname", resourceCulture); }
        }

        public static string AddDataSource_Hostname_Duplicate
        {
            get { return ResourceManager.GetString("AddDataSource_Hostname_Duplicate", resourceCulture); }
        }

        public static string AddDataSource_Hostname_Required
        {
            get { return ResourceManager.GetString("AddDataSource_Hostname_Required", resourceCulture); }
        }

        public static string AddDataSource_Nickname
        {
            get { return ResourceManager.GetString("AddDataSource_Nickname", resourceCulture); }
        }

        public static string AddDataSource_Nickname_Duplicate
        {
            get { return ResourceManager.GetString("AddDataSource_Nickname_Duplicate", resourceCulture); }
        }

        public static string AddDataSource_OK
        {
            get { return ResourceManager.GetString("AddDataSource_OK", resourceCulture); }
        }

        public static string AddDataSource_Optional
        {
            get { return ResourceManager.GetString("AddDataSource_Optional", resourceCulture); }
        }

        public static string AddDataSource_Title
        {
            get { return ResourceManager.GetString("AddDataSource_Title", resourceCulture); }
        }

        public static string AddDataSource_Tls
        {
            get { return ResourceManager.GetString("AddDataSource_Tls", resourceCulture); }
        }

        public static string AddDataSource_TlsExceptionMessage
        {
            get { return ResourceManager.GetString("AddDataSource_TlsExceptionMessage", resourceCulture); }
        }

        public static string AddDataSource_ViewName
        {
            get { return ResourceManager.GetString("AddDataSource_ViewName", resourceCulture); }
        }

        public static string DataSourceList_Sidebar_Name
        {
            get { return ResourceManager.GetString("DataSourceList_Sidebar_Name", resourceCulture); }
        }

        public static string DataSourceListView_Delete
        {
            get { return ResourceManager.GetString("DataSourceListView_Delete", resourceCulture); }
        }

        public static string DataSourceListView_Direction_Enabled
        {
            get { return ResourceManager.GetString("DataSourceListView_Direction_Enabled", resourceCulture); }
        }

        public static string DataSourceListView_Hostname
        {
            get { return ResourceManager.GetString("DataSourceListView_Hostname", resourceCulture); }
        }

        public static string DataSourceListView_Inventory
        {
            get { return ResourceManager.GetString("DataSourceListView_Inventory", resourceCulture); }
        }

        public static string DataSourceListView_Inventory_Enabled
        {
            get { return ResourceManager.GetString("DataSourceListView_Inventory_Enabled", resourceCulture); }
        }

        public static string DataSourceListView_Nickname
        {
            get { return ResourceManager.GetString("DataSourceListView_Nickname", resourceCulture); }
        }

        public static string DataSourceListView_Region
        {
            get { return ResourceManager.GetString("DataSourceListView_Region", resourceCulture); }
        }

        public static string DataSourceListView_Type
        {
            get { return ResourceManager.GetString("DataSourceListView_Type", resourceCulture); }
        }

        public static string UnreachableDataSourceView_Error
        {
            get { return ResourceManager.GetString("UnreachableDataSourceView_Error", resourceCulture); }
        }

        public static string UnreachableDataSourceView_Retry
        {
            get { return ResourceManager.GetString("UnreachableDataSourceView_Retry", resourceCulture); }
        }

        public static string UnreachableDataSourceView_Unreachable_Message
        {
            get { return ResourceManager.GetString("UnreachableDataSourceView_Unreachable_Message", resourceCulture); }
        }
    }
}
