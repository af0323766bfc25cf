/*
 * The view model every screen binds to. It holds a Parametro for each parameter of the firmware in
 * use and the computed parameters (ParametroEx), looked up by name; the application status and the
 * firmware manager outlive a new Init.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Seltefen.Models;
using Seltefen.Models.Rt;

namespace Seltefen.Priv
{
    public partial class ViewModelOne
    {
        private readonly Dictionary<string, Parametro> parametri = new Dictionary<string, Parametro>();
        private readonly Dictionary<string, ParametroEx> calcolati = new Dictionary<string, ParametroEx>();
        private readonly Dictionary<string, Parametro> placeholders = new Dictionary<string, Parametro>();

        /// <param name="previous">the view model of the previous Init, whose status and firmware manager are kept</param>
        public ViewModelOne(ViewModelOne previous, IEnumerable<MessageParameter> messageParameters, List<ParameterValue> parameterValues, List<Measure> measures, List<ParameterDistributionMeasure> parameterMeasures)
        {
            ApplicationStatus = previous?.ApplicationStatus ?? new rtApplicationStatus();
            FirmManager = previous?.FirmManager ?? new rtFirmwareManager();
            btnCommand = new CommandToCommonUse();
            foreach (MessageParameter mp in messageParameters)
            {
                if (parametri.ContainsKey(mp.Parameter.Name))
                    continue;
                string codMeasure = parameterMeasures.FirstOrDefault(x => x.CodParameter == mp.CodParameter)?.CodMeasure;
                List<ParameterValue> values = parameterValues.Where(x => x.CodParameter == mp.CodParameter || x.ParameterName == mp.Parameter.Name).ToList();
                parametri.Add(mp.Parameter.Name, new Parametro(mp, measures.FirstOrDefault(x => x.CodMeasure == codMeasure), values.Count > 0 ? values : null));
            }
        }

        /// <summary>
        /// Creates the computed parameters: one of each ParametroEx_NAME class with a parameterless
        /// constructor, named NAME, and the per-PID ones. Runs once this view model is in use,
        /// because their constructors read it.
        /// </summary>
        internal void CreateComputed()
        {
            foreach (Type t in typeof(ParametroEx).Assembly.GetTypes().Where(x => x.IsSubclassOf(typeof(ParametroEx)) && !x.IsAbstract && x.GetConstructor(Type.EmptyTypes) != null).OrderBy(x => x.Name))
                AddComputed(t.Name.Substring("ParametroEx_".Length), () => (ParametroEx)Activator.CreateInstance(t));
            Guarded("PidParameterData", () => PidParameterData = new PidParameterData());
            Guarded("FreezeDataGrid", () => FreezeDataGrid = new PidParameterData { Switch = 1 });
            Guarded("InstallerDataGrid", () => InstallerDataGrid = new InstallerDataGrid());
            PIDs pids = null;
            Guarded("PIDs", () => pids = new PIDs());
            foreach (PID pid in pids?.ListaDeiPid ?? new List<PID>())
            {
                int n = Convert.ToInt32(pid.Name, 16);
                foreach (PIDByte b in pid.ListaDeiByte)
                    AddComputed("VAL_PID_" + pid.Name + "_" + b.ValueByteName + "_EX", () => new ParametroEx_VAL_PID__EX(n, b.ValueByteName[0]));
                AddComputed("VAL_PID_" + pid.Name + "_MASK_EX", () => new ParametroEx_VAL_PID_MASK__EX(n));
            }
            for (int i = 0; i < 9; i++)
            {
                int box = i;
                AddComputed("ADAPTIVITYBENBOX_" + box, () => new ParametroEx_ADAPTIVITYBOX_(EnumMapType._1_Adapt_Cond, box));
                AddComputed("ADAPTIVITYGASBOX_" + box, () => new ParametroEx_ADAPTIVITYBOX_(EnumMapType._2_Min_Adapt_Cond, box));
            }
        }

        private void AddComputed(string name, Func<ParametroEx> create)
        {
            Guarded(name, () => calcolati[name] = create());
        }

        /// <summary>A computed parameter that cannot be made is left out and logged.</summary>
        private static void Guarded(string what, Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Dispaccio.Instance.WriteErr("ParametroEx " + what + ": " + e.Message);
            }
        }

        public PidParameterData PidParameterData { get; set; }

        /// <summary>The freeze frame of the car's OBD ECU (the PID grid in its freeze-frame layout), shown by FreezeMap.</summary>
        public PidParameterData FreezeDataGrid { get; set; }

        /// <summary>The unit's installer data, shown by InfoMap.</summary>
        public InstallerDataGrid InstallerDataGrid { get; set; }

        /// <summary>The parameters bound by the grid object a binding names (its property here; null when there is none).</summary>
        public List<string> GetGridBindingParametersByGridClassName(string name)
        {
            return (name == null ? null : GetType().GetProperty(name)?.GetValue(this) as DatagridBase)?.BindingParameters;
        }

        public rtApplicationStatus ApplicationStatus { get; set; }
        public rtFirmwareManager FirmManager { get; set; }
        public bool InitEnded { get; set; }

        /// <summary>Hands its parameter to CommonUse.ExecuteCommand (menus bound to a command string).</summary>
        public ICommand btnCommand { get; }

        /// <summary>The unit parameter of that name, or null when the firmware in use has none.</summary>
        public Parametro GetParametroByName(string name)
        {
            return name != null && parametri.TryGetValue(name, out Parametro p) ? p : null;
        }

        /// <summary>The computed parameter of that name, or null.</summary>
        public ParametroEx GetParametroEXByName(string name)
        {
            return name != null && calcolati.TryGetValue(name, out ParametroEx p) ? p : null;
        }

        /// <summary>The unit parameter, or a placeholder whose Exist is false.</summary>
        protected Parametro Parameter(string name)
        {
            return GetParametroByName(name) ?? Placeholder(name);
        }

        /// <summary>The computed parameter, or a placeholder whose Exist is false.</summary>
        protected ParametroEx Computed(string name)
        {
            return GetParametroEXByName(name) ?? (ParametroEx)Placeholder(name, () => new MissingComputed(name));
        }

        private Parametro Placeholder(string name, Func<Parametro> create = null)
        {
            lock (placeholders)
            {
                if (!placeholders.TryGetValue(name, out Parametro p))
                    placeholders.Add(name, p = create?.Invoke() ?? new Parametro(name));
                return p;
            }
        }

        /// <summary>Stands for a computed parameter that could not be made.</summary>
        private class MissingComputed : ParametroEx
        {
            public MissingComputed(string name)
            {
                ParameterName = name;
            }

            public override bool Exist => false;
        }

        private class CommandToCommonUse : ICommand
        {
            public event EventHandler CanExecuteChanged
            {
                add { }
                remove { }
            }

            public bool CanExecute(object parameter)
            {
                return true;
            }

            public void Execute(object parameter)
            {
                Dispaccio.Instance.CommonUseIntance?.ExecuteCommand(parameter);
            }
        }
    }
}
