// Stand-in for the Civil 3D host window: a drawing selector (choosing a drawing makes it the active one) and
// a command line (Enter runs the plug-in's [CommandMethod] of that name, case-insensitive, keeping one
// instance of its class, as the host does).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Runtime;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace Civil3DHost
{
    public class HostForm : Form
    {
        private readonly Assembly plugIn;
        private readonly Dictionary<Type, object> commandClassInstances = new Dictionary<Type, object>();
        private readonly ComboBox comboBoxDrawings = new ComboBox { Name = "comboBoxDrawings", DropDownStyle = ComboBoxStyle.DropDownList, Dock = DockStyle.Top };
        private readonly TextBox textBoxCommand = new TextBox { Name = "textBoxCommand", Dock = DockStyle.Top };
        private readonly ListBox listBoxHistory = new ListBox { Name = "listBoxHistory", Dock = DockStyle.Fill, IntegralHeight = false };

        /// <summary>Loads the plug-in and opens the drawings; with none, one empty "Drawing1.dwg".</summary>
        public HostForm(string plugInPath, string[] drawingPaths)
        {
            plugIn = Assembly.LoadFrom(plugInPath);
            Document[] documents = drawingPaths.Length == 0
                ? new[] { Application.DocumentManager.Add("") }
                : drawingPaths.Select(Application.DocumentManager.Open).ToArray();
            Application.DocumentManager.MdiActiveDocument = documents[0];

            Text = "Civil 3D (stand-in host)";
            ClientSize = new Size(640, 240);
            comboBoxDrawings.Items.AddRange(documents.Select(d => d.Name).ToArray());
            comboBoxDrawings.SelectedIndex = 0;
            comboBoxDrawings.SelectedIndexChanged += (sender, e) => Run("activate " + comboBoxDrawings.Text, () => Application.DocumentManager.MdiActiveDocument = documents[comboBoxDrawings.SelectedIndex]);
            textBoxCommand.KeyDown += textBoxCommand_KeyDown;
            Controls.Add(listBoxHistory);
            Controls.Add(textBoxCommand);
            Controls.Add(new Label { Text = "Command:", Dock = DockStyle.Top, Height = 18 });
            Controls.Add(comboBoxDrawings);
            Controls.Add(new Label { Text = "Active drawing:", Dock = DockStyle.Top, Height = 18 });
            ActiveControl = textBoxCommand;
        }

        private void textBoxCommand_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                e.SuppressKeyPress = true;
                RunCommand(textBoxCommand.Text.Trim());
                textBoxCommand.Clear();
            }
        }

        /// <summary>Runs the command of that name; an unknown name or a failure is shown in the history.</summary>
        public void RunCommand(string commandName)
        {
            MethodInfo command = plugIn.GetExportedTypes().SelectMany(t => t.GetMethods()).FirstOrDefault(m =>
                m.GetCustomAttributes<CommandMethodAttribute>().Any(a => string.Equals(a.GlobalName, commandName, StringComparison.OrdinalIgnoreCase)));
            if (command == null)
            {
                listBoxHistory.Items.Add("Unknown command \"" + commandName + "\"");
                return;
            }
            Run(commandName, () =>
            {
                object instance = null;
                if (!command.IsStatic && !commandClassInstances.TryGetValue(command.DeclaringType, out instance))
                {
                    // One instance per class is shared by every drawing; AutoCAD creates a
                    // separate instance of the command class for each document in which the
                    // command runs.
                    instance = commandClassInstances[command.DeclaringType] = Activator.CreateInstance(command.DeclaringType);
                }
                command.Invoke(instance, null);
            });
        }

        private void Run(string what, Action action)
        {
            listBoxHistory.Items.Add("Command: " + what);
            try
            {
                action();
            }
            catch (System.Exception ex)
            {
                listBoxHistory.Items.Add("Error: " + (ex is TargetInvocationException ? ex.InnerException : ex).Message);
            }
        }
    }
}
