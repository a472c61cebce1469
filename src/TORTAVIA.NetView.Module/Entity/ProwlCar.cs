/*
 * Models a patrol car identified by its plate CarID and owned by an Organization, whose ProwlCars
 * list is kept in step on delete and on ChangeOrg. Save refuses a car without an organization.
 * Save also treats a plate that differs from the stored ID as a new record. InternalSave and
 * InternalDelete send the 53011 and 53015 requests.
 */
namespace TORTAVIA.NetView.Module.Entity
{
    #region using ...
    using System;
    using System.Text;
    using TORTAVIA.NetView.Proxy;
    #endregion

    /// <summary>
    /// 巡逻车类。
    /// </summary>
    [DefaultUIInfo("TORTAVIA.NetView.Utility", "TORTAVIA.NetView.Utility.Base.DefaultUIInfo.ProwlCarUIInfo")]
    public class ProwlCar : BaseItem
    {
        #region private fields
        /// <summary>
        /// 车牌号。
        /// </summary>
        private string m_CarID = string.Empty;

        /// <summary>
        /// The setter only assigns the field; moving the car between organizations' ProwlCars lists
        /// is done by ChangeOrg.
        /// </summary>
        private Organization m_ParentOrganization;
        /// <summary>
        /// 所属机构。
        /// </summary>
        public Organization ParentOrganization
        {
            get
            {
                return this.m_ParentOrganization;
            }
            set
            {
                this.m_ParentOrganization = value;
            }
        }
        /// <summary>
        /// 巡逻车类型。
        /// </summary>
        private string m_Type = string.Empty;

        /// <summary>
        /// 巡逻车品牌。
        /// </summary>
        private string m_Brand = string.Empty;

        /// <summary>
        /// 车载GPS类型。
        /// </summary>
        private string m_GPS = string.Empty;

        /// <summary>
        /// 购置日期。
        /// </summary>
        private DateTime m_PurchaseTime = DateTime.Now;
        #endregion

        #region ctor
        /// <summary>
        /// 构造函数。
        /// </summary>
        public ProwlCar()
            : base()
        {
        }
        #endregion

        #region public properties


        /// <summary>
        /// 唯一ID，表示巡逻车车牌号。
        /// </summary>
        [RollBack(true)]
        public string CarID
        {
            get { return this.m_CarID; }
            set { this.m_CarID = value; }
        }

        /// <summary>
        /// 巡逻车类型。
        /// </summary>
        [RollBack(true)]
        public string Type
        {
            get { return this.m_Type; }
            set { this.m_Type = value; }
        }

        /// <summary>
        /// 巡逻车品牌。
        /// </summary>
        [RollBack(true)]
        public string Brand
        {
            get { return this.m_Brand; }
            set { this.m_Brand = value; }
        }

        /// <summary>
        /// 巡逻车携带GPS类型。
        /// </summary>
        [RollBack(true)]
        public string GPS
        {
            get { return this.m_GPS; }
            set { this.m_GPS = value; }
        }

        /// <summary>
        /// 购置时间。
        /// </summary>
        [RollBack(true)]
        public DateTime PurchaseTime
        {
            get { return this.m_PurchaseTime; }
            set { this.m_PurchaseTime = value; }
        }
        #endregion

        #region protected methods
        /// <summary>
        /// 保存。
        /// </summary>
        public override int Save()
        {
            // A missing organization throws TORTAVIAValidationException before any request is
            // sent.
            if (m_ParentOrganization == null)
            {
                StringBuilder sb = new StringBuilder();

                sb.AppendLine("巡逻车的所属机构不能为空");
                throw new TORTAVIAValidationException(this, sb.ToString());
            }

            // A stored ID that differs from CarID means the plate was edited. Example: ID "A123"
            // with CarID "B456" deletes the A123 record and clears ID before base.Save.
            // base.Delete bypasses this class's Delete override, so the car stays in its
            // organization's ProwlCars list.
            if (ID != "" && m_CarID != ID)
            {
                base.Delete();//先删除，然后新建
                ID = "";
            }
            return base.Save();
        }
        /// <summary>
        /// 调用交换机接口保存巡逻车。
        /// </summary>
        protected internal override string InternalSave()
        {
            // is_create is 1 only for a new item. The response is not read, and CarID is returned
            // as the saved ID.
            ProtocolBuilder pb = new ProtocolBuilder("53011");
            ProtocolNode node = pb.CreateNode("IE_PROWLCAR_SAVE");

            node.AddAttribute("prowlcar_id", this.m_CarID);
            node.AddAttribute("organization_id", this.m_ParentOrganization.ID);
            node.AddAttribute("car_type", this.Type);
            node.AddAttribute("car_brand", this.Brand);

            node.AddAttribute("purchase_time", this.m_PurchaseTime.ToString("yyyy-MM-dd"));
            node.AddAttribute("gps", this.GPS);
            node.AddAttribute("is_create", this.IsNew ? 1 : 0);

            DataService.Proxy.ProcessToDataSet(pb.GetXML());

            return this.m_CarID;
        }
        /// <summary>
        /// 调用交换机接口删除巡逻车。
        /// </summary>
        protected internal override void InternalDelete()
        {
            ProtocolBuilder pb = new ProtocolBuilder("53015");
            ProtocolNode node = pb.CreateNode("IE_PROWLCAR_DELETE");

            // The record is deleted by the stored ID, which is the plate it was last saved under.
            // This order matters to Save, which calls Delete before clearing ID.
            node.AddAttribute("prowlcar_id", this.ID);

            DataService.Proxy.ProcessToDataSet(pb.GetXML());
        }

        public override int Delete()
        {
            // The car is removed from its organization's list only when the base deletion returns
            // 1.
            int result = base.Delete();
            if (result == 1 && this.ParentOrganization != null)
            {
                m_ParentOrganization.ProwlCars.Remove(this);
                return 1;
            }

            return result;
            
        }

        public void ChangeOrg(Organization o)
        {
            if(o == null)
            {
                throw new ArgumentNullException("ChangeOrganization's g can't null");
            }

            // The current ParentOrganization must be non-null when it differs from o, because it
            // is dereferenced. The change is not saved here.
            if(ParentOrganization != o)
            {
                ParentOrganization.ProwlCars.Remove(this);
                ParentOrganization = o;
                o.ProwlCars.Add(this);
            }

        }

        #endregion

    }

}
