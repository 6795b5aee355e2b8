/*
 * Carries one message for the event viewer list, with its severity fixed at construction and its
 * text starting empty.
 */
using Autodesk.AECC.Interop.Land;

namespace QuantityTakeoffManager
{
    public class EventViewerData
    {
        public EventViewerData(AeccEventMessageType messageType)
        {
            Message = "";
            MessageType = messageType;
        }

        public AeccEventMessageType MessageType { get; set; }
        public string Message { get; set; }
    }
}
