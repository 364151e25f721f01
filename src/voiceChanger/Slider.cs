using System.Collections.Generic;

namespace voiceChanger
{
    /// <summary>
    /// Slider can be a continuous or discrete slider.
    /// Set the DiscreteValueText member for discrete sliders
    /// </summary>
    public class Slider
    {
        /// <summary>
        /// Value starts at the default and is not clamped to Minimum or Maximum here or in its
        /// setter.
        /// </summary>
        public Slider(float defaultValue, float minimum, float maximum, float increment, string description)
        {
            this.Default = defaultValue;
            this.Value = defaultValue;
            this.Minimum = minimum;
            this.Maximum = maximum;
            this.Increment = increment;
            this.Description = description;
            this.discreteValueText = new List<string>();
        }

        public string Description { get; set; }
        public float Default { get; private set; }
        public float Minimum { get; private set; }
        public float Maximum { get; private set; }
        public float Increment { get; private set; }
        public float Value { get; set; }

        /// <summary>
        /// This list is empty by default, which leaves the slider continuous. Entries keep the
        /// order in which they were added.
        /// </summary>
        private List<string> discreteValueText;
        /// <summary>
        /// Add text in increasing value order to set discrete values.
        /// </summary>
        public IList<string> DiscreteValueText
        {
            get { return discreteValueText; }
        }
    }
}
