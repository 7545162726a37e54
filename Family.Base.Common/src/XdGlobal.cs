/*
 * Holds process-wide state in one static instance: app settings read at construction, the shared
 * display panel, session strings, and a registry of Form types by name. InitUI must run before any
 * form lookup, since it fills both the type table and the instance slots. GetUIForm then creates
 * and caches one form per name on demand, while GetNewUIForm and the static Show helpers build or
 * display forms from that registry. Login prompts go through the ShowLogin event.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Reflection;
using System.Windows.Forms;

namespace Family.Base.Common
{
    public sealed class XdGlobal
    {
        public delegate void SetLogin(string info);

        public static readonly XdGlobal Instance = new XdGlobal();
        private string _UGuid;
        private string _SysName;
        public string FolderPath;
        private Panel _PnlShow;
        private string _log4netLevel;
        private string _StartModule;
        /// <summary>
        /// Copy of all appSettings entries, filled once by the constructor and not reread
        /// afterwards.
        /// </summary>
        private Dictionary<string, string> _config = new Dictionary<string, string>();
        private Dictionary<string, Type> _formTypes = new Dictionary<string, Type>();
        /// <summary>
        /// Keyed like _formTypes: a null value means the form is registered but not yet created, or
        /// was released by DestroyUIForm.
        /// </summary>
        private Dictionary<string, object> _formInstances = new Dictionary<string, object>();
        private SetLogin _showLogin;

        private XdGlobal()
        {
            _UGuid = "";
            _SysName = "";
            FolderPath = AppStartupPath.GetAppStartupPath();

            _StartModule = "";
            InitConfig();
        }

        public string UGuid
        {
            get { return _UGuid; }
            set { _UGuid = value; }
        }
        public string SysName
        {
            get { return _SysName; }
            set { _SysName = value; }
        }
        private void InitConfig()
        {
            foreach (string key in ConfigurationManager.AppSettings.AllKeys)
                _config[key] = ConfigurationManager.AppSettings[key];
            // Null when the log4netLevel setting is absent.
            _log4netLevel = ConfigurationManager.AppSettings["log4netLevel"];
        }



        public Panel PnlShow
        {
            get { return _PnlShow; }
            set { _PnlShow = value; }
        }

        public string log4netLevel
        {
            get { return _log4netLevel; }
        }
        public string StartModule
        {
            get { return _StartModule; }
            set { _StartModule = value; }
        }
        public Dictionary<string, string> Config
        {
            get { return _config; }
        }
        public Form GetNewUIForm(string Name)
        {
            if (_formTypes.ContainsKey(Name))
            {
                // Each call builds a separate, uncached instance, and the type needs a
                // parameterless constructor for Activator.CreateInstance.
                Form form = Activator.CreateInstance(_formTypes[Name]) as Form;
                return form;
            }
            else
                return null;
        }
        public Form GetUIForm(string Name)
        {
            if (_formInstances.ContainsKey(Name))
            {
                Form form = _formInstances[Name] as Form;
                if (form == null)
                {
                    // InitUI adds each name to both dictionaries together, so a name found here
                    // also has a type.
                    form = Activator.CreateInstance(_formTypes[Name]) as Form;
                    _formInstances[Name] = form;
                }
                return form;
            }
            else
                return null;
        }
        public void DestroyUIForm(string Name)
        {
            if (_formInstances.ContainsKey(Name))
            {
                // Only the reference is dropped: the form is not closed or disposed here, and the
                // next GetUIForm creates a fresh one.
                _formInstances[Name] = null;
            }
        }
        /// <summary>
        /// Registers every Form type of the program's own (non-GAC) loaded assemblies under its
        /// type name, with an empty instance slot.
        /// </summary>
        public void InitUI()
        {
            XdFunction function = new XdFunction();
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (assembly.GlobalAssemblyCache || assembly.IsDynamic)
                    continue;
                foreach (Type type in assembly.GetTypes())
                {
                    if (!type.IsAbstract && function.IsBaseOfType(type, typeof(Form)))
                    {
                        // The simple type name is the key, so forms with the same name in
                        // different namespaces overwrite each other and the last one enumerated
                        // stays.
                        _formTypes[type.Name] = type;
                        // Calling InitUI again resets every slot and forgets previously cached
                        // instances.
                        _formInstances[type.Name] = null;
                    }
                }
            }
        }

        public event SetLogin ShowLogin
        {
            add { _showLogin += value; }
            remove { _showLogin -= value; }

        }
        public void OnShowLogin(String info)
        {
            _showLogin(info);
        }



        public string FamilyRecordVersion
        {
            get
            {
                return "";
            }

        }
        public static void ShowForm(string Name)
        {
            Form form = Instance.GetUIForm(Name);
            form.Show();
        }
        public static void ShowNewDialogForm(string Name)
        {
            Form form = Instance.GetNewUIForm(Name);
            form.ShowDialog();
            // The freshly created form belongs to this call and is disposed once the modal dialog
            // closes.
            form.Dispose();
        }
        public static void ShowDialogForm(string Name)
        {
            Form form = Instance.GetUIForm(Name);
            // The cached form is not disposed after the dialog closes, so the same instance is
            // shown next time.
            form.ShowDialog();
        }
    }
}
