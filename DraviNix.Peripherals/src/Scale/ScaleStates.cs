/*
 * Result codes that scale operations return. NoError is the zero default, and ScaleBizerba
 * produces only some of these values.
 */
namespace DraviNix.Peripherals.Scale
{
    public enum ScaleStates
    {
        NoError,
        GeneralError,
        ParityError,
        InvalidData,
        InvalidUnitPrice,
        InvalidTare,
        InvalidText,
        ScaleInMotion,
        NoMotionSinceLastOperation,
        ScaleInMinRange,
        ScaleUnderload,
        ScaleOverload
    }
}
