/*
 * Links elements into a chain in which each one can reach the element it was created under.
 */
namespace ServoObjectsProvider
{
    public class VisitedElement
    {
        public VisitedElement(VisitedElement parent)
        {
            this.parent = parent;
        }

        /// <summary>
        /// Makes a root element, whose Parent stays null.
        /// </summary>
        public VisitedElement() { }

        protected VisitedElement parent;

        public VisitedElement Parent
        {
            get { return parent; }
        }
    }
}
