// Stand-in for Prism 6's module manager and DirectoryModuleCatalog (Prism.Modularity), written from the calls
// this program makes. Plain: no WPF type.
namespace Prism.Modularity
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using global::Unity;

    public interface IModuleManager
    {
        void Run();
    }

    /// <summary>
    /// Completes the catalog, then constructs each module through the container (so its constructor gets what
    /// the modules it depends on registered) and initialises it: dependencies first, else in catalog order. A
    /// dependency missing from the catalog, or a cycle, is refused before any module is initialised.
    /// </summary>
    public class ModuleManager : IModuleManager
    {
        private readonly IModuleCatalog _moduleCatalog;
        private readonly IUnityContainer _container;

        public ModuleManager(IModuleCatalog moduleCatalog, IUnityContainer container)
        {
            _moduleCatalog = moduleCatalog;
            _container = container;
        }

        public void Run()
        {
            (_moduleCatalog as ModuleCatalog)?.Initialize();
            foreach (var moduleInfo in InDependencyOrder(_moduleCatalog.Modules.ToList()))
            {
                ((IModule)_container.Resolve(Type.GetType(moduleInfo.ModuleType, true))).Initialize();
            }
        }

        private static List<ModuleInfo> InDependencyOrder(List<ModuleInfo> modules)
        {
            var byName = modules.ToDictionary(m => m.ModuleName);
            var ordered = new List<ModuleInfo>();
            var visiting = new HashSet<string>();
            void Visit(ModuleInfo module)
            {
                if (ordered.Contains(module))
                {
                    return;
                }
                if (!visiting.Add(module.ModuleName))
                {
                    throw new InvalidOperationException($"Module {module.ModuleName} is in a dependency cycle.");
                }
                foreach (var dependency in module.DependsOn)
                {
                    Visit(byName.TryGetValue(dependency, out var dependencyInfo) ? dependencyInfo
                        : throw new InvalidOperationException($"Module {module.ModuleName} depends on {dependency}, which is not in the catalog."));
                }
                ordered.Add(module);
            }
            modules.ForEach(Visit);
            return ordered;
        }
    }

    /// <summary>
    /// Adds the modules found in the assemblies (*.dll) of ModulePath: each non-abstract IModule type, named by
    /// its type name, unless the catalog has a module of that name. A missing folder throws.
    /// </summary>
    public class DirectoryModuleCatalog : ModuleCatalog
    {
        public string ModulePath { get; set; }

        public override void Initialize()
        {
            if (!Directory.Exists(ModulePath))
            {
                throw new InvalidOperationException($"Directory {ModulePath} was not found.");
            }
            foreach (var file in Directory.GetFiles(ModulePath, "*.dll"))
            {
                foreach (var type in Assembly.LoadFrom(file).GetExportedTypes().Where(t => typeof(IModule).IsAssignableFrom(t) && !t.IsAbstract))
                {
                    if (Modules.All(m => m.ModuleName != type.Name))
                    {
                        AddModule(new ModuleInfo(type.Name, type.AssemblyQualifiedName));
                    }
                }
            }
        }
    }
}
