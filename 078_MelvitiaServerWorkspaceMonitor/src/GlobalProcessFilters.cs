/*
 * Holds the process filter lists (extensions, file names, name fragments and path fragments) and
 * whether files without an extension are allowed, copied from the service SDK's filter object into
 * local HashSets. Instances compare by set contents, so two filter objects can be checked for a
 * change regardless of element order.
 */
using FileSystemMonitor.Service.Sdk;
using FileSystemMonitorService = FileSystemMonitor.Service.Sdk.FileSystemMonitorService;
using System.Collections.Generic;

namespace Melvitia.Server.WorkspaceMonitor
{
    public class GlobalProcessFilters
    {
        public GlobalProcessFilters(FileSystemMonitorService.GlobalProcessFilters filters)
        {
            // A null filters argument gives the same result as the parameterless constructor: four
            // empty sets and AllowFilesWithoutExtension set to true. The sets use the default
            // string comparer, so entries are case-sensitive.
            this.FileExtensions = filters != null ? new HashSet<string>(filters.FileExtensions) : new HashSet<string>();
            this.FileNames = filters != null ? new HashSet<string>(filters.FileNames) : new HashSet<string>();
            this.FileNameContains = filters != null ? new HashSet<string>(filters.FileNameContains) : new HashSet<string>();
            this.PathContains = filters != null ? new HashSet<string>(filters.PathContains) : new HashSet<string>();
            this.AllowFilesWithoutExtension = filters != null ? filters.AllowFilesWithoutExtension : true;
        }

        public GlobalProcessFilters()
        {
            this.FileExtensions = new HashSet<string>();
            this.FileNames = new HashSet<string>();
            this.FileNameContains = new HashSet<string>();
            this.PathContains = new HashSet<string>();
            this.AllowFilesWithoutExtension = true;
        }

        public HashSet<string> FileExtensions { get; private set; }
        public HashSet<string> FileNames { get; private set; }
        public HashSet<string> FileNameContains { get; private set; }
        public HashSet<string> PathContains { get; private set; }
        public bool AllowFilesWithoutExtension { get; private set; }

        public override bool Equals(object obj)
        {
            var filters = obj as GlobalProcessFilters;
            if (filters == null)
            {
                return false;
            }

            // The sets are compared by contents, so two instances with matching filters are equal.
            return this.FileExtensions.SetEquals(filters.FileExtensions) &&
                   this.FileNames.SetEquals(filters.FileNames) &&
                   this.FileNameContains.SetEquals(filters.FileNameContains) &&
                   this.PathContains.SetEquals(filters.PathContains) &&
                   this.AllowFilesWithoutExtension == filters.AllowFilesWithoutExtension;
        }

        public override int GetHashCode()
        {
            // Sums the set sizes and the flag's hash, which stays consistent with Equals because
            // equal sets have equal counts; for example, 2 extensions, no names, 1 name fragment,
            // no path fragments and true give 2+0+1+0+1 = 4.
            return this.FileExtensions.Count.GetHashCode() + 
                    this.FileNames.Count.GetHashCode() +
                    this.FileNameContains.Count.GetHashCode() +
                    this.PathContains.Count.GetHashCode() +
                    this.AllowFilesWithoutExtension.GetHashCode();
        }
    }

}
