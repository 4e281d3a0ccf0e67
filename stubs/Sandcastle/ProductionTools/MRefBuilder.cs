// Stand-in for Sandcastle's MRefBuilder.exe, written from BucketSpade's call:
// MRefBuilder.exe "<assembly>" /out:"<file>". Loads the assembly and writes its reflection data:
// an <api> for each namespace, public type and public member that a type declares, with the id
// the compiler's XML documentation uses and the parent (namespace or type) that holds it.
using System;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace Stubs {
    class MRefBuilder {
        static int Main(string[] args) {
            try {
                string output = args.First(a => a.StartsWith("/out:")).Substring(5);
                Assembly assembly = Assembly.LoadFrom(args.First(a => !a.StartsWith("/out:")));
                Type[] types = assembly.GetExportedTypes().OrderBy(t => t.FullName).ToArray();
                XElement apis = new XElement("apis");
                foreach(string space in types.Select(t => t.Namespace ?? "").Distinct()) {
                    apis.Add(Api("N:" + space, space, null));
                }
                foreach(Type type in types) {
                    string typeName = Name(type);
                    apis.Add(Api("T:" + typeName, type.Name, type.DeclaringType != null ? "T:" + Name(type.DeclaringType) : "N:" + type.Namespace));
                    foreach(MemberInfo member in type.GetMembers(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly)) {
                        string id = Id(member, typeName);
                        if(id != null) {
                            apis.Add(Api(id, member is ConstructorInfo ? type.Name : type.Name + "." + member.Name, "T:" + typeName));
                        }
                    }
                }
                new XElement("reflection", new XAttribute("assembly", assembly.GetName().Name), apis).Save(output);
                Console.WriteLine("Info: wrote " + apis.Elements().Count() + " apis to " + output);
                return 0;
            }
            catch(Exception ex) {
                Console.WriteLine("Error: " + ex.Message);
                return 1;
            }
        }

        /// <summary>
        /// Makes one api element.
        /// </summary>
        static XElement Api(string id, string name, string parent) {
            return new XElement("api", new XAttribute("id", id), new XAttribute("name", name), parent == null ? null : new XAttribute("parent", parent));
        }

        /// <summary>
        /// The documentation id of a member, or null for one the documentation leaves out
        /// (accessors, nested types, which are listed as types).
        /// </summary>
        static string Id(MemberInfo member, string typeName) {
            MethodBase method = member as MethodBase;
            PropertyInfo property = member as PropertyInfo;
            if(method != null) {
                if(method.IsSpecialName && !method.IsConstructor && !method.Name.StartsWith("op_")) {
                    return null;
                }
                string name = method.IsConstructor ? "#ctor" : method.Name;
                if(method.IsGenericMethodDefinition) {
                    name += "``" + method.GetGenericArguments().Length;
                }
                return "M:" + typeName + "." + name + Parameters(method.GetParameters());
            }
            if(property != null) {
                return "P:" + typeName + "." + property.Name + Parameters(property.GetIndexParameters());
            }
            if(member is FieldInfo && !((FieldInfo)member).IsSpecialName) {
                return "F:" + typeName + "." + member.Name;
            }
            if(member is EventInfo) {
                return "E:" + typeName + "." + member.Name;
            }
            return null;
        }

        /// <summary>
        /// The parameter list of a documentation id.
        /// </summary>
        static string Parameters(ParameterInfo[] parameters) {
            return parameters.Length == 0 ? "" : "(" + String.Join(",", parameters.Select(p => ParameterType(p.ParameterType))) + ")";
        }

        /// <summary>
        /// A parameter type as the documentation id writes it.
        /// </summary>
        static string ParameterType(Type type) {
            if(type.IsByRef) {
                return ParameterType(type.GetElementType()) + "@";
            }
            if(type.IsArray) {
                return ParameterType(type.GetElementType()) + "[]";
            }
            if(type.IsGenericParameter) {
                return (type.DeclaringMethod != null ? "``" : "`") + type.GenericParameterPosition;
            }
            if(type.IsGenericType) {
                string name = Name(type.GetGenericTypeDefinition());
                return name.Substring(0, name.IndexOf('`')) + "{" + String.Join(",", type.GetGenericArguments().Select(ParameterType)) + "}";
            }
            return Name(type);
        }

        /// <summary>
        /// The full name of a type with nested types joined by dots.
        /// </summary>
        static string Name(Type type) {
            return type.FullName.Replace('+', '.');
        }
    }
}
