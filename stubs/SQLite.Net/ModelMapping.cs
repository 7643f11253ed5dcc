// Stands in for SQLite.Net's reading of its [PrimaryKey]/[AutoIncrement]: sqlite-net-pcl knows only its own
// attribute types, so each model type is shown to it with SQLite.Net's attributes read as sqlite-net's.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace SQLite.Net
{
    static class ModelMapping
    {
        public static void Register(global::SQLite.SQLiteConnection db, Type type)
        {
            var map = db.GetMapping(new ModelType(type));   // cached by sqlite-net under the type's name
            // The mapping was built from the ModelType wrapper, so MappedType is set back to the
            // model type itself; sqlite-net gives that property only a private setter, which is
            // why it is set through reflection.
            typeof(global::SQLite.TableMapping).GetProperty(nameof(map.MappedType)).SetValue(map, type);
        }

        sealed class ModelType : TypeDelegator
        {
            public ModelType(Type type) : base(type) { }
            public override PropertyInfo[] GetProperties(BindingFlags bindingAttr) =>
                base.GetProperties(bindingAttr).Select(p => (PropertyInfo)new ModelProperty(p)).ToArray();
        }

        sealed class ModelProperty : PropertyInfo
        {
            readonly PropertyInfo _p;
            public ModelProperty(PropertyInfo p) { _p = p; }

            /// <summary>
            /// Only CustomAttributes is translated here; GetCustomAttributes and IsDefined below
            /// still report SQLite.Net's own attribute types.
            /// </summary>
            public override IEnumerable<CustomAttributeData> CustomAttributes => _p.CustomAttributes.Select(a =>
                a.AttributeType == typeof(Attributes.PrimaryKeyAttribute) ? new Declared(typeof(global::SQLite.PrimaryKeyAttribute)) :
                a.AttributeType == typeof(Attributes.AutoIncrementAttribute) ? new Declared(typeof(global::SQLite.AutoIncrementAttribute)) : a);

            public override string Name => _p.Name;
            public override Type PropertyType => _p.PropertyType;
            public override Type DeclaringType => _p.DeclaringType;
            public override Type ReflectedType => _p.ReflectedType;
            public override PropertyAttributes Attributes => _p.Attributes;
            public override bool CanRead => _p.CanRead;
            public override bool CanWrite => _p.CanWrite;
            public override MethodInfo[] GetAccessors(bool nonPublic) => _p.GetAccessors(nonPublic);
            public override MethodInfo GetGetMethod(bool nonPublic) => _p.GetGetMethod(nonPublic);
            public override MethodInfo GetSetMethod(bool nonPublic) => _p.GetSetMethod(nonPublic);
            public override ParameterInfo[] GetIndexParameters() => _p.GetIndexParameters();
            public override object GetValue(object obj, BindingFlags invokeAttr, Binder binder, object[] index, CultureInfo culture) =>
                _p.GetValue(obj, invokeAttr, binder, index, culture);
            public override void SetValue(object obj, object value, BindingFlags invokeAttr, Binder binder, object[] index, CultureInfo culture) =>
                _p.SetValue(obj, value, invokeAttr, binder, index, culture);
            public override object[] GetCustomAttributes(bool inherit) => _p.GetCustomAttributes(inherit);
            public override object[] GetCustomAttributes(Type attributeType, bool inherit) => _p.GetCustomAttributes(attributeType, inherit);
            public override bool IsDefined(Type attributeType, bool inherit) => _p.IsDefined(attributeType, inherit);
        }

        sealed class Declared : CustomAttributeData
        {
            readonly Type _type;
            public Declared(Type type) { _type = type; }
            public override Type AttributeType => _type;
            public override ConstructorInfo Constructor => _type.GetConstructor(Type.EmptyTypes);
            public override IList<CustomAttributeTypedArgument> ConstructorArguments => Array.Empty<CustomAttributeTypedArgument>();
            public override IList<CustomAttributeNamedArgument> NamedArguments => Array.Empty<CustomAttributeNamedArgument>();
        }
    }
}
