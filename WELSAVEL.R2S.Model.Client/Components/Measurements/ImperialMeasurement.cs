/*
 * Stores a length as whole feet plus inches. Each setter normalises the value so that whole
 * multiples of 12 inches carry over into feet.
 */
namespace WELSAVEL.R2S.Model.Client.Components.Measurements
{
    public partial class ImperialMeasurement : IMeasurementUnit
    {
        int feet;
        double inches;

        public int Feet
        {
            get
            {
                return feet;
            }
            set
            {
                feet = value;
                inches = ((feet * 12) % 12) + inches;
                // For example, with 1 foot, 30 inches gives 30/12 + 1 = 3.5, which truncates to 3
                // feet.
                var feet2 = (inches / 12) + feet;
                feet = (int)feet2;
                if (inches >= 12)
                    inches = inches % 12;
            }
        }
        public double Inches
        {
            get
            {
                return inches;
            }
            set
            {
                inches = value;
                inches = ((feet * 12) % 12) + inches;
                var feet2 = (inches / 12) + feet;
                feet = (int)feet2;
                // Continuing the example, 30 % 12 leaves 6 inches, so the result is 3 ft 6 in.
                if (inches >= 12)
                    inches = inches % 12;
            }
        }
    }
}
