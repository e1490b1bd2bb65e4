/*
 * Identifies a tree node by its data type and its chain of ids from the root, and prints the chain
 * joined with arrows.
 */
using System.Collections.Generic;

namespace TordeTra.Plugins.ReportsManager.Shared.Data
{
    public class TreeViewPath
    {
        public byte DataType { get; set; } 
        public List<string> Path { get; set; } = new List<string>();

        public TreeViewPath() { }
        public TreeViewPath(List<string> path, byte dataType)
        {
            Path = path;
            DataType = dataType;
        }

        /// <summary>
        /// Folds each segment into the type's hash: for type 1 and path [a, b], the result is (1*7
        /// + hash(a))*7 + hash(b), wrapping on overflow. String hash codes vary between .NET
        /// processes, so the result should not be persisted.
        /// </summary>
        public override int GetHashCode()
        {
            int res = DataType.GetHashCode();
            foreach (var p in Path)
                res = res * 7 + p.GetHashCode();
            return res;
        }

        public override string ToString()
        {
            return string.Join(" -> ", Path);
        }
    }
}
