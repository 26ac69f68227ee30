/*
 * Supplies a base class whose ToString lists public instance properties as {Name=value, ...}, and
 * a holder pairing an ordering expression with its sort direction.
 */
namespace System.Linq.Dynamic
{
    using System.Linq;
    using System.Linq.Expressions;
    using System.Reflection;
    using System.Text;

    public abstract class DynamicClass {
        public override string ToString() {
            PropertyInfo[] props = this.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public);
            StringBuilder sb = new StringBuilder();
            sb.Append("{");
            for (int i = 0; i < props.Length; i++) {
                // The separator goes before every property except the first, so two properties
                // print as {A=1, B=2}.
                if (i > 0) sb.Append(", ");
                sb.Append(props[i].Name);
                sb.Append("=");
                sb.Append(props[i].GetValue(this, null));
            }
            sb.Append("}");
            return sb.ToString();
        }
    }

    class DynamicOrdering {
        public Expression Selector;
        public bool Ascending;
    }
}
