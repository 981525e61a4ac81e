/*
 * Public contract by which a control exposes two settable strings: an attribute id and a full
 * parameter path.
 */
namespace Servo4GraphicControls.Base
{
    public interface IControlProperties
    {
         string AttributeId { get; set; }
        
         string ParameterFullPath { get; set; }
    }
}
