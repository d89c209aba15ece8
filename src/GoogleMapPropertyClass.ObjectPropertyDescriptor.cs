/*
 * Defines a property descriptor nested in the map property class, whose read-only check passes
 * straight through to the globalized base descriptor.
 */
namespace ValteTro
{
    public partial class GoogleMapPropertyClass : LMWebCreatorKernelRes10.ClassBasePropertiesObject
    {
        public class ObjectPropertyDescriptor : LMWebCreatorKernelRes10.GlobalizedBaseObjectPropertyDescriptor
        {
            public override bool IsReadOnly
            {
                get
                {
                    // No extra condition is added here, so a property is read-only exactly when
                    // the base descriptor says it is.
                    return base.IsReadOnly;
                }
            }
        }
    }
}
