/*
 * Rebuilds the list of entity types an Office can contain, based on the logged-in user's roles and
 * on add-in entries. Load empties Office.SubItemTypes and registers the built-in types, adding
 * PlatformDevice and PlatformUser only for the roles that allow them. It then registers the type
 * reported by each IEntityLoader found under an add-in tree path. The small classes below each
 * report one entity type through IEntityLoader, the interface that add-in loop reads.
 */
using System;
using TORTAVIA.NetView.Module.Collection;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.Module;
using ICSharpCode.Core;

namespace TORTAVIA.NetView.Module
{
    class RegisterEntityTypeLoginLoader : AbstractLoginLoader
    {
        public override void Load()
        {
            // Starting from an empty list makes the registered set depend only on this run's roles
            // and add-ins.
            Office.SubItemTypes.Clear();
            Office.RegisterType<EncoderDevice>();


            // PlatformDevice is registered only when IsInRole accepts the role set built from
            // Administrator, Operator and Watch.
            if (AuthorityService.IsInRole(AuthorityService.BuildRoles(AuthorityService.Administrator, AuthorityService.Operator, AuthorityService.Watch)))
            {
                Office.RegisterType<PlatformDevice>();
            }

            Office.RegisterType<Office>();
            Office.RegisterType<CameraDevice>();
            Office.RegisterType<DIDevice>();
            Office.RegisterType<DODevice>();

            // PlatformUser is offered only when IsInRole accepts Administrator on its own.
            if (AuthorityService.IsInRole(AuthorityService.Administrator))
                Office.RegisterType<PlatformUser>();

            Office.RegisterType<Enterprise>();
            Office.RegisterType<EnterpriseAdmin>();
            Office.RegisterType<DecoderDevice>();
            Office.RegisterType<ScreenWall>();
            // The foreach casts each built item to IEntityLoader, so an item of another type
            // throws InvalidCastException. Loaders whose EntityType is null are skipped.
            foreach (IEntityLoader loader in ICSharpCode.Core.AddInTree.BuildItems("/Zxvnms/Entities/Loader", this, false))
            {
                if (loader.EntityType != null)
                {
                    Office.RegisterType(loader.EntityType);
                }
            }
        }

    }

    /// <summary>
    /// Supplies DataCollectorDevice as an entity type for the IEntityLoader registration loop.
    /// </summary>
    public class DataCollectorDeviceEntity:IEntityLoader, ICommand
    {
        #region IEntityLoader 成员

        public Type EntityType
        {
            get { return typeof(DataCollectorDevice); }
        }

        #endregion

        #region ICommand 成员

        public object Owner
        {
            get { throw new Exception("The method or operation is not implemented."); }
            set { throw new Exception("The method or operation is not implemented."); }
        }

        public void Run()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public event EventHandler OwnerChanged;

        #endregion
    }

    /// <summary>
    /// Supplies AnnunciatorHost as an entity type for the IEntityLoader registration loop.
    /// </summary>
    public class AnnunciatorHostEntity:IEntityLoader, ICommand
    {
        #region IEntityLoader 成员

        public Type EntityType
        {
            get { return typeof(AnnunciatorHost); }
        }

        #endregion

        #region ICommand 成员

        public object Owner
        {
            get { throw new Exception("The method or operation is not implemented."); }
            set { throw new Exception("The method or operation is not implemented."); }
        }

        public void Run()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public event EventHandler OwnerChanged;

        #endregion
    }

    /// <summary>
    /// Supplies AIDevice as an entity type for the IEntityLoader registration loop.
    /// </summary>
    public class AIDeviceEntity:IEntityLoader, ICommand
    {
        #region IEntityLoader 成员

        public Type EntityType
        {
            get { return typeof(AIDevice); }
        }

        #endregion

        #region ICommand 成员

        public object Owner
        {
            get { throw new Exception("The method or operation is not implemented."); }
            set { throw new Exception("The method or operation is not implemented."); }
        }

        public void Run()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public event EventHandler OwnerChanged;

        #endregion
    }

    /// <summary>
    /// Supplies AnnunciatorReceiver as an entity type for the IEntityLoader registration loop.
    /// </summary>
    public class AnnunciatorReceiverEntity : IEntityLoader, ICommand
    {
        #region IEntityLoader 成员

        public Type EntityType
        {
            get { return typeof(AnnunciatorReceiver); }
        }

        #endregion

        #region ICommand 成员

        public object Owner
        {
            get { throw new Exception("The method or operation is not implemented."); }
            set { throw new Exception("The method or operation is not implemented."); }
        }

        public void Run()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public event EventHandler OwnerChanged;

        #endregion
    }

    /// <summary>
    /// Supplies Annunciator as an entity type for the IEntityLoader registration loop.
    /// </summary>
    public class AnnunciatorEntity : IEntityLoader, ICommand
    {
        #region IEntityLoader 成员

        public Type EntityType
        {
            get { return typeof(Annunciator); }
        }

        #endregion

        #region ICommand 成员

        public object Owner
        {
            get { throw new Exception("The method or operation is not implemented."); }
            set { throw new Exception("The method or operation is not implemented."); }
        }

        public void Run()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public event EventHandler OwnerChanged;

        #endregion
    }
}
