/*
 * Exposes a map element's properties for display. The constructor binds the given object as the
 * base object and keeps the manager object as the map. The link, tooltip, rollover and
 * event-action members are hidden from property browsers and made read-only pass-throughs to the
 * base values.
 */
using LMWebCreatorKernelRes10;
using System.ComponentModel;
using LMHypKernelWrp10;
using KernelManageObject;

namespace ValteTro
{
    public partial class GoogleMapPropertyClass : ClassBasePropertiesObject
    {
        public GoogleMapPropertyClass(CLMObject objet, CLMManageObject manobjet)
            : base()
        {
            //Création des variables
            object baseObject = objet;
            // A ref argument must be a variable of exactly the parameter's type, so the object is
            // passed through an object-typed local.
            this.SetObjectBase(ref baseObject);
            // The cast throws InvalidCastException unless manobjet is an OBJGoogleMap.
            m_googlemap = (OBJGoogleMap)manobjet;
        }
        private OBJGoogleMap m_googlemap;
        /// <summary>
        /// The new keyword hides these members only for callers that use this type; through a
        /// base-class reference the base member and its setter remain reachable.
        /// </summary>
        [Browsable(false)]
        public new CLink Link 
        {
            get { return base.Link; }
        }

        [Browsable(false)]
        public new string ToolTip
        {
            get { return base.ToolTip; }
        }

        [Browsable(false)]
        public new string RollOver
        {
            get { return base.RollOver; }

        }

        [Browsable(false)]
        public new string Event_Action
        {
            get { return base.Event_Action; }
            
        }
    }
}
