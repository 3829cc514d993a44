// Stand-in for Sirenix Odin Inspector's attributes (editor-only: they change nothing at run time). The game
// only imports the namespace, so this one attribute is what keeps Sirenix.OdinInspector in existence.
using System;

namespace Sirenix.OdinInspector
{
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
    public class ShowInInspectorAttribute : Attribute
    {
    }
}
