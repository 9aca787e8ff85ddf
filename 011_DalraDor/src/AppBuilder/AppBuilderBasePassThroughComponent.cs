/*
 * Abstract base for App Builder pass-through components that fixes their ribbon category and
 * subcategory and turns off preview.
 */
namespace DalraDor.Components.AppBuilder
{
  public abstract class AppBuilderBasePassThroughComponent
    : PassThroughComponent
  {
    #region Constructor
    /// <summary>
    /// Every subclass is placed in the ElviDex tab under the App Builder subcategory.
    /// </summary>
    public AppBuilderBasePassThroughComponent(string name, string nickName, string description)
    : base(name, nickName, description, "ElviDex", SubCategoryNames.APPBUILDER)
    {
    }
    #endregion

    #region Public properties
    public override bool IsPreviewCapable => false;
    #endregion

    #region Public methods
    #endregion

    #region Protected methods and properties
    #endregion

    #region Private own properties
    #endregion
  }
}
