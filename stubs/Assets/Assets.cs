// Stand-ins for the store assets the scripts name: the camera asset's follow settings
// (MSACC_SettingsCameraFollow; nothing of it is called) and the namespace JalsaFen, imported by
// SLidePoussiere and otherwise unused.
using System;

[Serializable]
public class MSACC_SettingsCameraFollow { }

namespace JalsaFen
{
    /// <summary>C# needs a type for the namespace to exist.</summary>
    internal static class NamespacePlaceholder { }
}
