/*
 * Builds and returns the text of a C# compilation unit in which the given formula becomes the
 * returned expression of EvaluateResult.Evaluate. A ClsHelloWorld class is added whose GetValue
 * runs that method with a new, empty dictionary. The formula is inserted verbatim, with nothing
 * checked or escaped.
 */
using System;
using System.Text;
using System.Diagnostics;

namespace RENRELOR.Base
{
    public class EvalClassFactory : IClassFactory
    {
        public string Create(string formula)
        {
            StringBuilder sb = new StringBuilder("");
            #region SB AppendeEnd
            sb.Append("using RENRELOR.Base;").Append(Environment.NewLine);
            sb.Append("using System;").Append(Environment.NewLine);
            sb.Append("using System.Collections.Generic;").Append(Environment.NewLine);
            sb.Append("using System.Text;").Append(Environment.NewLine);

            sb.Append("public class EvaluateResult").Append(Environment.NewLine);
            sb.Append("{").Append(Environment.NewLine);
            sb.Append("   public object Evaluate(Dictionary<string, string> dic)").Append(Environment.NewLine);
            sb.Append("   {").Append(Environment.NewLine);
            // No semicolon is added after the formula, so the formula must end with its own; for
            // example "1 + 2;" produces "return 1 + 2;".
            sb.Append("     return ").Append(formula).Append(Environment.NewLine);
            #endregion
            sb.Append("   }").Append(Environment.NewLine);
            sb.Append("}").Append(Environment.NewLine);
            // Because GetValue passes an empty dictionary, a formula that indexes dic, such as
            // dic["a"], throws KeyNotFoundException when run through GetValue.
            sb.Append("public class ClsHelloWorld { public object GetValue() { return new EvaluateResult().Evaluate(new Dictionary<string, string>()); } }").Append(Environment.NewLine);

            // Debug.WriteLine only emits output in builds where DEBUG is defined.
            Debug.WriteLine(sb.ToString());



            return sb.ToString();
        }
    }
}
