/*
 * Stores one entry of a tree-shaped application menu as a soft-deletable entity. Entries point to
 * a parent through a nullable self-reference and can carry a list of children. The four building
 * constructors set the kind of entry to heading, form, separator or action, and fill only the
 * fields that kind uses. Each of them chains to the parameterless constructor, which marks the
 * entry active.
 */
using DraviNix.GenericData;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace DraviNix.MasterData
{
    public class ApplicationMenu: BaseEntity
    {
        public int ApplicationMenuId { get; set; }

        /// <summary>
        /// A null ParentApplicationMenuId means the entry has no parent.
        /// </summary>
        [ForeignKey("ParentApplicationMenu")]
        public int? ParentApplicationMenuId { get; set; }
        public virtual ApplicationMenu ParentApplicationMenu { get; set; }

        [ForeignKey("ApplicationMenuType")]
        public int ApplicationMenuTypeCOID { get; set; }
        public Code ApplicationMenuType { get; set; }

        [MaxLength(50)]
        public string Text { get; set; }
        public int? Sequence { get; set; }

        public string MenuAction { get; set; }

        public  List<ApplicationMenu> MenuChildren { get; set; }

        public ApplicationMenu() 
        {
            DeleteCOID = (int)DeleteStates.Active;
        }

        /// <summary>
        /// Builds a heading: the only kind whose constructor fills MenuChildren.
        /// </summary>
        public ApplicationMenu(string Header, int Sequence, List<ApplicationMenu> Children): this()
        { 
           Text = Header;
          ApplicationMenuTypeCOID = (int)ApplicationMenuTypes.Heading;
           MenuChildren = Children ;
            this.Sequence = Sequence;
        }
        /// <summary>
        /// Builds a form entry whose Text holds the form name.
        /// </summary>
        public ApplicationMenu(string FormName, int Sequence): this()
        {
            Text = FormName;
            ApplicationMenuTypeCOID = (int)ApplicationMenuTypes.Form;
            this.Sequence = Sequence;
        }

        /// <summary>
        /// Builds a separator, which gets no Text, so Text stays null.
        /// </summary>
        public ApplicationMenu(int Sequence) : this()
        {
            ApplicationMenuTypeCOID = (int)ApplicationMenuTypes.Separator;
            this.Sequence = Sequence;
        }

        /// <summary>
        /// Builds an action entry, which copies the enum member's name into both Text and
        /// MenuAction.
        /// </summary>
        public ApplicationMenu(ApplicationMenuActions action, int Sequence): this()
        {
            ApplicationMenuTypeCOID = (int)ApplicationMenuTypes.Action;
            this.Sequence = Sequence;
            this.Text = action.ToString();
            this.MenuAction = action.ToString();
        }
    }

}
