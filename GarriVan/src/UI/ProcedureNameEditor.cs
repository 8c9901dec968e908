using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace GarriVan.UI
{
    /// <summary>
    /// Property grid editor for a procedure name: drops down the procedures of the registered
    /// project and returns the one picked.
    /// </summary>
    public class ProcedureNameEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }

        /// <summary>
        /// Without a project or an editor service the value comes back unchanged.
        /// </summary>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            IWindowsFormsEditorService service = provider == null ? null :
                (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
            if (service == null || Registry.Project == null)
                return value;

            using (ListBox list = new ListBox())
            {
                list.BorderStyle = BorderStyle.None;
                list.Items.AddRange(Registry.Project.GetProcedureList().ToArray());
                list.SelectedItem = value;
                list.Click += delegate { service.CloseDropDown(); };
                service.DropDownControl(list);
                return list.SelectedItem ?? value;
            }
        }
    }
}
