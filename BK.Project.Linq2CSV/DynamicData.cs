using System.Collections.Generic;
using System.Dynamic;

namespace BK.Project.Linq2CSV
{
    /// <summary>
    /// Named values, such as the fields of a CSV row, each readable as a member through dynamic.
    /// </summary>
    public class DynamicData : DynamicObject
    {
        private readonly Dictionary<string, object> properties = new Dictionary<string, object>();

        public void AddProperty(string name, object value)
        {
            properties[name] = value;
        }

        public object GetPropertyValue(string name)
        {
            return properties[name];
        }

        public override bool TryGetMember(GetMemberBinder binder, out object result)
        {
            return properties.TryGetValue(binder.Name, out result);
        }
    }
}
