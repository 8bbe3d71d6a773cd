// Stand-in of the SQLite4Unity3d library (not its code): the [Column] attribute that names the
// database column of a model's property.
using System;

namespace SQLite4Unity3d
{
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class ColumnAttribute : System.Attribute
    {
        public ColumnAttribute(string name) { Name = name; }
        public string Name { get; }
    }
}
