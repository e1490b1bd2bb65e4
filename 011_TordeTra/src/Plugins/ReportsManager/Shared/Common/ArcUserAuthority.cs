/*
 * Pairs an authority mode (nil, max or link) with a dictionary that maps Guid keys to boolean
 * flags.
 */
using System;
using System.Collections.Generic;

namespace TordeTra.Plugins.ReportsManager.Shared.Common
{
    public class ArcUserAuthority
    {
        public enum AuthorityMode { nil=0, max=1, link=2 }
        public AuthorityMode Mode { get; set; }
        public Dictionary<Guid, bool> Links { get; set; } = new Dictionary<Guid, bool>();
    }
}
