/*
 * Keeps menu-path relations, loaded from and saved to an XML file under the data directory through
 * XMLHelper. Each relation holds CodonAuthority entries that tie one Codon to a role string and a
 * show flag. Setting either value writes it into a CodonManagerCondition on that codon, reusing an
 * existing one or adding one. EnableCodonManager instead adds a fresh condition for every
 * authority, built from the stored values. When the codon's conditions are checked,
 * CodonManagerCondition.IsValid decides visibility, and its Action defaults to Exclude.
 */
using System;
using System.Collections.Generic;
using ICSharpCode.Core;
using System.Windows.Forms;
using System.Collections;
using System.IO;

namespace TORTAVIA.NetView.Module
{
    /// <summary>
    /// Holds per-menu role visibility rules, persisted as XML in the data directory.
    /// </summary>
    public class CodonManager
    {
        /// <summary>
        /// Returns the live list, not a copy; loading replaces the field, so a reference taken
        /// before a reload keeps the old list.
        /// </summary>
        public IList<PathCodonRelation> CodonRelations
        {
            get
            {
                return codonRelations;
            }
        }

        IList<PathCodonRelation> codonRelations = new List<PathCodonRelation>();

        /// <summary>
        /// Built once per instance from PropertyService.DataDirectory; both loading and Save use
        /// this same file.
        /// </summary>
        private string m_Path = PropertyService.DataDirectory + @"\PathCodonRelation.xml";

        

        public CodonManager()
        {
            // Loading in the constructor means the relations are filled before any caller can read
            // them.
            LoadCondonCondition(m_Path);
        }

        /// <summary>
        /// Each call adds new conditions without removing earlier ones; the flag parameter is not
        /// read.
        /// </summary>
        public void EnableCodonManager(bool flag)
        {
            foreach (PathCodonRelation pathRelation in CodonRelations)
            {
                foreach (CodonAuthority authority in pathRelation.CodonAuthoritys)
                {
                    CodonManagerCondition condition = new CodonManagerCondition();
                    condition.Flag = authority.IsShow;
                    condition.CodonAuthorityString = authority.AuthorityString;

                    // Each authority must have a non-null Codon here, or this call throws.
                    authority.Codon.AddCondition(condition);
                }
            }
        }

        public void LoadCondonCondition(string path)
        {
            // Always reads the instance path, whatever path is passed in.
            codonRelations = XMLHelper.InitCondition(m_Path);

        }
        /// <summary>
        /// Overwrites the file it was loaded from with the current in-memory relations.
        /// </summary>
        public void Save()
        {
            XMLHelper.ConditionsToXML(this.codonRelations,m_Path);
        }

    }

    public class PathCodonRelation
    {
        private AddInTreeNode m_AddinNode;

        public AddInTreeNode AddinNode
        {
            get
            {
                return m_AddinNode;
            }
            set
            {
                this.m_AddinNode = value;
            }
        }

        private string m_Path;

        public string Path
        {
            get
            {
                return m_Path;
            }
            set
            {
                this.m_Path = value;
            }
        }

        public IList<CodonAuthority> CodonAuthoritys
        {
            get
            {
                return m_CodonAuthoritys;
            }
            set
            {
                this.m_CodonAuthoritys = value;

            }
        }

        /// <summary>
        /// Starts empty so a new relation can be filled at once; the setter accepts any list,
        /// including null.
        /// </summary>
        private IList<CodonAuthority> m_CodonAuthoritys = new  List<CodonAuthority>();

        
    }

    public class CodonAuthority
    {
        private Codon m_Codon;

        public Codon Codon
        {
            get
            {
                return m_Codon;
            }
            set
            {
                this.m_Codon = value;
            }
        }

        /// <summary>
        /// The setter needs Codon to be assigned first, since it searches m_Codon's conditions and
        /// adds to it. For example, after Codon is set, assigning "Admin" updates that codon's
        /// manager condition, or adds one, and stores "Admin" in both places.
        /// </summary>
        public string AuthorityString
        {
            get
            {
                return m_AuthorityString;
            }
            set
            {

                // Reuses this manager's condition on the codon or adds one, so the codon stays
                // tied to this setting.
                CodonManagerCondition condition = GetCodonCondition();

                if (condition == null)
                {
                    condition = new CodonManagerCondition();
                    m_Codon.AddCondition(condition);
                }

                condition.CodonAuthorityString = value;
                m_AuthorityString = value;
            }
        }

        private string m_AuthorityString = "";

        public bool IsShow
        {
            get
            {
                return m_IsShow;
            }
            set
            {

                // As with AuthorityString, Codon must already be set before this value is
                // assigned.
                CodonManagerCondition condition = GetCodonCondition();

                if (condition == null)
                {
                    condition = new CodonManagerCondition();
                    m_Codon.AddCondition(condition);
                }

                m_IsShow = value;
                condition.Flag = m_IsShow;
            }
        }

        /// <summary>
        /// Returns null when the codon carries no manager condition; both setters then add one.
        /// </summary>
        private CodonManagerCondition GetCodonCondition()
        {
            CodonManagerCondition conditionResult = null;

            // If several manager conditions exist, the last one is used.
            foreach (ICondition condition in this.Codon.Conditions)
            {
                if (condition is CodonManagerCondition)
                {
                    conditionResult = condition as CodonManagerCondition;
                }
            }

            return conditionResult;
            

            
        }

        /// <summary>
        /// Defaults to false, so an authority whose flag is never set leaves its condition failing.
        /// </summary>
        private bool m_IsShow;


        
    }

    /// <summary>
    /// Menu visibility rule: hidden when the flag is off; when a role string is set, the user must
    /// also be in that role.
    /// </summary>
    public class CodonManagerCondition : ICondition
    {

        // Fields
        private ConditionFailedAction m_Action = ConditionFailedAction.Exclude;
        /// <summary>
        /// An empty string means no role check is made.
        /// </summary>
        private string m_CodonAuthorityString = string.Empty;
        private bool m_Flag;


        public string Name
        {
            get
            {
                return "CodonManager";
            }
        }

        public ConditionFailedAction Action
        {
            get
            {
                return m_Action;
            }
            set
            {
                m_Action = value;
            }
        }

        public string CodonAuthorityString
        {
            get
            {
                return m_CodonAuthorityString;
            }
            set
            {
                m_CodonAuthorityString = value;
            }
        }

        public bool Flag
        {
            get
            {
                return m_Flag;
            }
            set
            {
                m_Flag = value;
            }
        }

        /// <summary>
        /// Worked cases: with Flag true and role "Admin", the result is IsInRole("Admin"). With
        /// Flag true and an empty role, the result is true. With Flag false, the result is false
        /// whatever the role.
        /// </summary>
        public bool IsValid(object caller)
        {
            bool flag;
            if ((this.m_Flag == true)&&(this.m_CodonAuthorityString!=string.Empty))
            {
                flag = AuthorityService.IsInRole(this.m_CodonAuthorityString);
                return flag;

            }
            else return this.m_Flag;
        }
    }
}
