// Stands in for SQLite.Net.Attributes: the key markers the models carry; ModelMapping hands them on to sqlite-net-pcl.
using System;

namespace SQLite.Net.Attributes
{
    [AttributeUsage(AttributeTargets.Property)]
    public class PrimaryKeyAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Property)]
    public class AutoIncrementAttribute : Attribute { }
}
