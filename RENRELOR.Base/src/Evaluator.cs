/*
 * Compiles C# source into an in-memory assembly and runs it, returning whatever the compiled code
 * returns. Eval and Exec differ only in the class factory that turns the caller's code into full
 * source. Both pass that source to Runcode, which adds the referenced assemblies and compiles it.
 * Runcode then creates an instance of ClsHelloWorld and invokes its GetValue method. The compile
 * errors from the last run stay readable through ErrorMessage.
 */
using System;
using System.CodeDom.Compiler;
using System.Reflection;
using Microsoft.CSharp;
namespace RENRELOR.Base
{
    public class Evaluator
    {
        /// <summary>
        /// Reset to an empty string after a clean compile; after a failed one, holds the error
        /// count followed by one "\r\nLine: n - text" entry per error.
        /// </summary>
        private String _errorMsg;
        public String ErrorMessage { get { return _errorMsg; } }
        private IClassFactory classfactory;
        /// <summary>
        /// The factory is rebuilt on every call, so the classfactory field only ever reflects the
        /// most recent Eval or Exec.
        /// </summary>
        public object Eval(string code, string DllFilePath, bool bCancelError)
        {
            classfactory = new EvalClassFactory();
            return Runcode(classfactory.Create(code), DllFilePath, bCancelError);
        }
        public object Exec(string code, String DllFilePath, bool bCancelError)
        {
            classfactory = new ScriptClassFactory();
            return Runcode(classfactory.Create(code), DllFilePath, bCancelError);
        }
        /// <summary>
        /// Code must be complete source defining a class named ClsHelloWorld with a GetValue
        /// method; if no such type exists, the result is null.
        /// </summary>
        public object Runcode(string code, String DllFilePath, bool bCancelError)
        {
            CSharpCodeProvider objCSharpCodeProvider = new CSharpCodeProvider();
            CompilerParameters cp = new CompilerParameters();
            cp.ReferencedAssemblies.Add("System.dll");
            cp.ReferencedAssemblies.Add("System.Data.dll");
            string[] dllPaths;
            string sDll = "";
            // DllFilePath lists extra assemblies separated by '@'; for example "a.dll@ @b.dll"
            // adds a.dll and b.dll and skips the blank entry.
            if (DllFilePath != "")
            {
                dllPaths = DllFilePath.Split('@');
                for (int i = 0; i <= dllPaths.Length - 1; i++)
                {
                    if (dllPaths[i].Trim() != "")
                    {
                        sDll = dllPaths[i].Trim();
                        cp.ReferencedAssemblies.Add(sDll);
                    }
                }
            }
            cp.GenerateInMemory = true;
            CompilerResults cr = objCSharpCodeProvider.CompileAssemblyFromSource(cp, code);
            if (!cr.Errors.HasErrors)
                _errorMsg = "";
            else
            {
                _errorMsg = cr.Errors.Count.ToString() + "个错误： ";
                for (int x = 0; x < cr.Errors.Count; x++)
                {
                    _errorMsg = _errorMsg + "\r\nLine: " + cr.Errors[x].Line.ToString() + " - " + cr.Errors[x].ErrorText;
                }
                // With bCancelError true, errors are only recorded in ErrorMessage and execution
                // continues into the try block below.
                if (!bCancelError)
                    throw new Exception("脚本编译错误:" + _errorMsg);
            }
            try
            {
                object objHelloWorld = cr.CompiledAssembly.CreateInstance("ClsHelloWorld");
                if (objHelloWorld == null)
                    return null;
                return objHelloWorld.GetType().InvokeMember("GetValue", BindingFlags.InvokeMethod, null, objHelloWorld, null);
            }
            catch (Exception ex)
            {
                // With bCancelError true, any failure while instantiating or invoking yields null
                // instead of an exception.
                if (!bCancelError)
                    throw new Exception("  " + ex.ToString());
                else
                    return null;
            }
        }
        public Evaluator(){}
    }
}
