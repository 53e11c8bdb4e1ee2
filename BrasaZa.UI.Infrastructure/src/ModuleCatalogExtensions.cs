namespace BrasaZa.UI.Infrastructure
{
    using Prism.Modularity;

    public static class ModuleCatalogExtensions
    {
        /// <summary>
        /// Adds the module under its type's name; the strings are the names of the modules it
        /// depends on, which are initialised before it.
        /// </summary>
        public static IModuleCatalog RegisterModule<TModule>(this IModuleCatalog moduleCatalog, params string[] dependsOn)
            where TModule : IModule
        {
            moduleCatalog.AddModule(new ModuleInfo(typeof(TModule).Name, typeof(TModule).AssemblyQualifiedName, dependsOn));
            return moduleCatalog;
        }
    }
}
