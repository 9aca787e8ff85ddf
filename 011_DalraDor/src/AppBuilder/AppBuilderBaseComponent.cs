using System.Drawing;

namespace DalraDor.Components.AppBuilder
{
  public abstract class AppBuilderBaseComponent
    : ValueListBaseComponent
  {
    #region Constructor
    public AppBuilderBaseComponent(string name, string nickName, string description)
    : base(name, nickName, description, "ElviDex", SubCategoryNames.APPBUILDER)
    {
    }
    #endregion

    #region Public properties
    #endregion

    #region Public methods
    #endregion

    #region Protected methods and properties
    /// <summary>
    /// Virtual property to set the beta icon. It can be overwritten from inheriting components.
    /// </summary>
    public virtual Bitmap ComponentIcon { get; protected set; }

    /// <summary>
    /// Returns the component's icon. The icon is stored in the resources folder.
    /// </summary>
    protected override System.Drawing.Bitmap Icon
    {
      get
      {
        // Set default beta icon if no documentation is defined
        if (string.IsNullOrEmpty(DocumentationPath))
          ComponentIcon = Properties.Resources.sd_beta_icon_24x24;
        // Otherwise try to get the icon from the output parameter. Reason is that linking to internal parameter
        // resources does not work here (and Resources is an internal class).
        else if (ComponentIcon is null && this.Params.Output.Count > 0)
        {
          if (this.Params.Output[0].Icon_24x24 == null)
            ComponentIcon = Properties.Resources.sd_beta_icon_24x24;
          else
            ComponentIcon = this.Params.Output[0].Icon_24x24;
        }
        return ComponentIcon;
      }
    }
    #endregion

    #region Private own properties
    #endregion
  }
}
