// Stand-in for System.AddIn.Hosting.AddInStore: finds the add-ins that have a whole pipeline to a host view. Each call
// reads the segments from the folders under the pipeline root (HostSideAdapters, Contracts, AddInSideAdapters,
// AddInViews) and the add-ins from each subfolder of <root>/AddIns and of every add-in folder given, loading them into
// the host's process (by name, the host's own copy first; nothing is cached, so no Update or Rebuild is needed), and pairs them by the
// attributes they carry: an add-in ([AddIn]) derives from an add-in view ([AddInBase]); an add-in-side adapter
// ([AddInAdapter]) is built from that view and implements a contract ([AddInContract]); a host-side adapter
// ([HostAdapter]) is built from that contract and is the host view asked for. An assembly a segment needs that isn't
// found otherwise is taken from those already loaded (by name), then from these folders. An add-in folder's add-ins are
// those of its assemblies that no other one there references (a referenced one is that one's dependency), so an add-in
// whose assembly is laid out in several add-in folders comes from its own; its token activates it from there.
using System.AddIn.Pipeline;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;

namespace System.AddIn.Hosting
{
    public static class AddInStore
    {
        private static readonly object Lock = new object();
        private static readonly List<string> ProbeFolders = new List<string>();

        static AddInStore()
        {
            AppDomain.CurrentDomain.AssemblyResolve += (sender, args) =>
            {
                var name = new AssemblyName(args.Name).Name;
                string[] folders;
                lock (Lock)
                {
                    folders = ProbeFolders.ToArray();
                }

                var file = folders.Select(f => Path.Combine(f, name + ".dll")).FirstOrDefault(File.Exists);
                return Loaded(name) ?? (file == null ? null : Assembly.LoadFrom(file));
            };
        }

        public static Collection<AddInToken> FindAddIns(Type hostViewOfAddIn, string pipelineRootFolderPath, params string[] addInFolderPaths)
        {
            var segmentFolders = new[] { "HostSideAdapters", "Contracts", "AddInSideAdapters", "AddInViews" }
                .Select(f => Path.Combine(pipelineRootFolderPath, f)).ToArray();
            var addInFolders = new[] { Path.Combine(pipelineRootFolderPath, "AddIns") }.Concat(addInFolderPaths ?? new string[0])
                .Where(Directory.Exists).SelectMany(Directory.GetDirectories).Distinct(StringComparer.OrdinalIgnoreCase).ToArray();
            var probeFolders = segmentFolders.Concat(addInFolders).ToArray();
            AddProbeFolders(probeFolders);

            var hostAdapters = TypesIn(segmentFolders[0]).Where(t => t.IsDefined(typeof(HostAdapterAttribute), false) && hostViewOfAddIn.IsAssignableFrom(t)).ToList();
            var contracts = TypesIn(segmentFolders[1]).Where(t => t.IsDefined(typeof(AddInContractAttribute), false)).ToList();
            var addInAdapters = TypesIn(segmentFolders[2]).Where(t => t.IsDefined(typeof(AddInAdapterAttribute), false)).ToList();
            var addInViews = TypesIn(segmentFolders[3]).Where(t => t.IsDefined(typeof(AddInBaseAttribute), false)).ToList();

            var tokens = new Collection<AddInToken>();
            var addIns = addInFolders.SelectMany(folder =>
            {
                var assemblies = AssembliesIn(folder);
                var dependencies = new HashSet<string>(assemblies.SelectMany(a => a.Assembly.GetReferencedAssemblies()).Select(r => r.Name));
                return assemblies.Where(a => !dependencies.Contains(a.Assembly.GetName().Name)).SelectMany(a => TypesOf(a.Assembly).Select(t => (Type: t, a.File)));
            }).Where(a => a.Type.IsClass && !a.Type.IsAbstract && a.Type.IsDefined(typeof(AddInAttribute), false));
            foreach (var (addIn, file) in addIns.GroupBy(a => a.Type).Select(g => g.First()))
            {
                var pipeline = (from addInView in addInViews
                                where addInView.IsAssignableFrom(addIn)
                                from addInAdapter in addInAdapters
                                where IsBuiltFrom(addInAdapter, addInView)
                                from contract in contracts
                                where contract.IsAssignableFrom(addInAdapter)
                                from hostAdapter in hostAdapters
                                where IsBuiltFrom(hostAdapter, contract)
                                select new { addInAdapter, hostAdapter }).FirstOrDefault();
                if (pipeline == null)
                {
                    continue;
                }

                // Only the add-in's own segment is read (116's QualificationDataReader).
                var qualificationData = new Dictionary<AddInSegmentType, IDictionary<string, string>> { [AddInSegmentType.AddIn] = QualificationDataOf(addIn) };
                tokens.Add(new AddInToken(addIn, file, pipeline.addInAdapter, pipeline.hostAdapter, qualificationData, new[] { Path.GetDirectoryName(file) }.Concat(probeFolders).ToArray()));
            }

            return tokens;
        }

        /// <summary>Folders an assembly a segment needs is looked up in (here and in the add-in processes).</summary>
        internal static void AddProbeFolders(string[] folders)
        {
            lock (Lock)
            {
                ProbeFolders.AddRange(folders.Except(ProbeFolders));
            }
        }

        private static bool IsBuiltFrom(Type adapter, Type segment) =>
            adapter.GetConstructors().Any(c => c.GetParameters().Length == 1 && c.GetParameters()[0].ParameterType == segment);

        private static IDictionary<string, string> QualificationDataOf(Type segment) =>
            segment.GetCustomAttributes(typeof(QualificationDataAttribute), false).Cast<QualificationDataAttribute>().ToDictionary(a => a.Name, a => a.Value);

        private static Assembly Loaded(string name) =>
            AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == name);

        private static IEnumerable<Type> TypesIn(string folder) => AssembliesIn(folder).SelectMany(a => TypesOf(a.Assembly));

        /// <summary>The assemblies in a folder that are built against System.AddIn or its contracts (only those can hold segments or add-ins), with their files.</summary>
        private static List<(Assembly Assembly, string File)> AssembliesIn(string folder)
        {
            var assemblies = new List<(Assembly Assembly, string File)>();
            if (!Directory.Exists(folder))
            {
                return assemblies;
            }

            foreach (var file in Directory.GetFiles(folder, "*.dll"))
            {
                Assembly assembly;
                try
                {
                    // Loaded by name, so the host's own copy of an assembly (found beside it) wins over an add-in folder's,
                    // as when the host loads it itself; the others come from these folders.
                    var name = AssemblyName.GetAssemblyName(file);
                    assembly = Loaded(name.Name) ?? Assembly.Load(name);
                }
                catch (BadImageFormatException)
                {
                    // Not a managed assembly.
                    continue;
                }

                if (assembly.GetReferencedAssemblies().Any(r => r.Name == "System.AddIn" || r.Name == "System.AddIn.Contract"))
                {
                    assemblies.Add((assembly, file));
                }
            }

            return assemblies;
        }

        private static IEnumerable<Type> TypesOf(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException ex)
            {
                // Types whose own references can't be loaded here can't be segments; the others still count.
                return ex.Types.Where(t => t != null);
            }
        }
    }
}
