using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using QuantityTakeoffManager;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;

namespace QuantityTakeoffManager
{
    /// <summary>
    /// Command class for the takeoff window; the same instance keeps the form that the
    /// document-activated handler refreshes.
    /// </summary>
    public class Civil3DTakeoffManager
    {
        QuantityTakeoffManagerForm quantityTakeoffManagerForm;

        [CommandMethod("QuantityTakeoffManager")]
        public void ShowQuantityTakeoffManager()
        {
            quantityTakeoffManagerForm = new QuantityTakeoffManagerForm();
           
            // Modeless, so the command returns at once and the form stays open while the user
            // switches drawings.
            Application.ShowModelessDialog(quantityTakeoffManagerForm);

            // The handler is removed before it is added, so after several runs one activation
            // still refreshes the form once.
            Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.DocumentActivated -= DocumentActivatedEventHandler;
            Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.DocumentActivated += DocumentActivatedEventHandler;
        }

        public void DocumentActivatedEventHandler(object senderObj, DocumentCollectionEventArgs args)
        {
            if (args.Document != null && !quantityTakeoffManagerForm.IsDisposed) 
            {
                // Refreshes the alignment list whenever a drawing becomes active, so the list
                // matches that drawing; a closed form is left alone.
                quantityTakeoffManagerForm.InitializeAlignmentsComboBox();
            }
        }        
    }
}
