/*
 * Handles a SetSystemGuiLabel request. DecodeParameters takes the label attribute of the
 * SetSystemGuiLabelArgs XML. ExecuteService ignores it and always answers true. EncodeResult
 * writes that answer as the success attribute of a SetSystemGuiLabelRet XML string.
 */
using System.Text;
using System.Xml;
using RENLAVO.SysDev.Architecture;

namespace RENLAVO.SysDev.System
{
    /// <summary>
    /// Service receiving the label under which the frame shows the DTM.
    /// Input : SetSystemGuiLabelArgs@label
    /// Output : SetSystemGuiLabelRet@success
    /// </summary>
    [ArchitectureLayer.Architecture.Attributes.DefaultService(true)]
    internal class SetSystemGuiLabelService : InputService
    {
        public SetSystemGuiLabelService(SystemDeviceBrick serviceOwner)
            : base("SetSystemGuiLabel", serviceOwner)
        {
        }

        protected override object[] DecodeParameters(object[] parameters)
        {
            XmlReader setSystemGuiLabelArgs = Tools.Xml.Reading.CreateXmlReader((string)parameters[0], true, true, true);
            object[] decodedParameters = null;
            // Only the first SetSystemGuiLabelArgs element is read. Without it, or without a label
            // attribute, the decoded parameters stay null and the label never reaches
            // ExecuteService.
            if (setSystemGuiLabelArgs.ReadToFollowing("SetSystemGuiLabelArgs"))
            {
                string label = setSystemGuiLabelArgs.GetAttribute("label");
                if (label != null)
                {
                    decodedParameters = new object[] { label };
                }
            }
            setSystemGuiLabelArgs.Close();
            return decodedParameters;
        }

        protected override object[] ExecuteService(object[] parameters)
        {
            // The label is kept by the technological kernel; the DTM accepts any label.
            return new object[] { true };
        }

        protected override object[] EncodeResult(object[] parameters)
        {
            StringBuilder builder = new StringBuilder();
            XmlWriter resultWr = Tools.Xml.Writing.CreateXmlWriter(true, true, builder);
            Tools.Xml.Writing.StartBuffer(resultWr, "SetSystemGuiLabelRet", null);
            // With ExecuteService's constant true, bool.ToString makes the attribute read
            // success="True".
            resultWr.WriteAttributeString("success", parameters[0].ToString());
            Tools.Xml.Writing.CloseBuffer(resultWr);
            return new object[] { builder.ToString() };
        }
    }
}
