/*
 * Implements the scale contract through a DemoScaleForm window. Connect creates and shows the
 * window, GetWeigth copies the weight from it, and DisConnect disposes it. Every state query
 * reports NoError.
 */
namespace DraviNix.Peripherals.Scale
{
    public class ScaleDemo : AbstractScale
    {
        private DemoScaleForm demoScaleForm;

        public override bool Connect()
        {
            this.demoScaleForm = new DemoScaleForm();
            this.demoScaleForm.Show();
            this.IsConnected = true;
            return true;
        }

        public override void DisConnect()
        {
            this.demoScaleForm.Dispose();
        }

        public override ScaleStates GetState()
        {
            return ScaleStates.NoError;
        }

        /// <summary>
        /// Connect must run first, because the form that supplies the weight is created there.
        /// </summary>
        public override ScaleStates GetWeigth()
        {
            this.Weight = this.demoScaleForm.GetWeight();
            return ScaleStates.NoError;
        }

        public override void SetToScaleZero()
        {

        }

        public override void SetUnitPrice(decimal Price, decimal? Tare = null)
        {
            
        }  
    }
}
