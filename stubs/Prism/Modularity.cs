// Stand-in for the plain part of Prism 6's Prism.Modularity, written from the calls this program
// makes: a module, the catalog modules are registered in (and a plain catalog), and a catalog entry.
namespace Prism.Modularity
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    public interface IModule
    {
        void Initialize();
    }

    public interface IModuleCatalog
    {
        IEnumerable<ModuleInfo> Modules { get; }

        void AddModule(ModuleInfo moduleInfo);
    }

    /// <summary>
    /// Holds the modules added in code, in the order they were added.
    /// </summary>
    public class ModuleCatalog : IModuleCatalog
    {
        private readonly List<ModuleInfo> _modules = new List<ModuleInfo>();

        public IEnumerable<ModuleInfo> Modules => _modules;

        public void AddModule(ModuleInfo moduleInfo) => _modules.Add(moduleInfo);

        /// <summary>
        /// Completes the catalog before its modules are initialised; a catalog filled in code is complete.
        /// </summary>
        public virtual void Initialize()
        {
        }
    }

    /// <summary>
    /// A catalog entry: the module's name, its type's assembly-qualified name and the names of
    /// the modules it depends on.
    /// </summary>
    public class ModuleInfo
    {
        public ModuleInfo(string name, string type, params string[] dependsOn)
        {
            ModuleName = name;
            ModuleType = type;
            DependsOn = new Collection<string>(new List<string>(dependsOn ?? new string[0]));
        }

        public string ModuleName { get; set; }

        public string ModuleType { get; set; }

        public Collection<string> DependsOn { get; set; }
    }
}
