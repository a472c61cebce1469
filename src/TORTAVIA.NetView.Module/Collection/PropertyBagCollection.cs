/*
 * Holds a subitem's property bags and creates them on demand. GetPropertyBag first looks for a bag
 * whose exact type is TBag. Failing that, it creates one only if a PropertyBagAttribute on the
 * owner's class, inherited ones included, lists TBag; otherwise it returns null. RereshAll and
 * UpdateAll call Refresh or Save on each non-null bag in list order.
 */
using System;
using TORTAVIA.NetView.Module.Entity;

namespace TORTAVIA.NetView.Module.Collection
{
    public class PropertyBagCollection : ExtendCollection<IPropertyBag>
    {
        private SubItem m_Owner;
        public SubItem Owner
        {
            get { return m_Owner; }
        }

        public PropertyBagCollection(SubItem si)
        {
            m_Owner = si;
        }

        public TBag GetPropertyBag<TBag>() where TBag:class,IPropertyBag,new()
        {
            TBag bag = null;

            foreach (IPropertyBag ib in Items)
            {
                // Exact type match: a bag of a subclass of TBag is not returned.
                if (ib.GetType() == typeof(TBag))
                {
                    bag = ib as TBag;
                    break;
                }
            }
            if(bag == null)
            {
                Attribute[] attribs = Attribute.GetCustomAttributes(Owner.GetType(),typeof(PropertyBagAttribute));
                foreach (PropertyBagAttribute pba in attribs)
                {
                    if (pba.PropertyBagTypes.Contains(typeof(TBag)))
                    {
                        // An unsaved owner cannot get a new bag; existing bags are still returned
                        // above.
                        if (Owner.IsNew)
                        {
                            throw new TORTAVIAException("新建的实体必须要保存后才能取的扩展属性包.");
                        }

                        // The owner is set before Initialize, and the bag is then added, so a
                        // later call finds it instead of creating another.
                        bag = new TBag();
                        bag.Owner = Owner;

                        bag.Initialize();
                        Add(bag);
                        break;
                    }
                }
            }
            return bag;
        }

        public void RereshAll()
        {
            foreach (IPropertyBag ipb in Items)
            {
                if (ipb != null)
                {
                    ipb.Refresh();
                }
            }
        }

        public void UpdateAll()
        {
            foreach (IPropertyBag ipb in Items)
            {
                if (ipb != null)
                {
                    ipb.Save();
                }
            }
        }
    }
}
