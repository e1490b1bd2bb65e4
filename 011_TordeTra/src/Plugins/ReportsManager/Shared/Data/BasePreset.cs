/*
 * Base for saved presets: each instance gets a new random Guid Id, plus a name and a data-type
 * byte.
 */
using System;

namespace TordeTra.Plugins.ReportsManager.Shared.Data
{
    public class BasePreset
    {
        public Guid Id { get; set; } = Guid.NewGuid();
        public string Name { get; set; } = "";
        public byte DataType { get; set; }

        public BasePreset() { }
    }
}
