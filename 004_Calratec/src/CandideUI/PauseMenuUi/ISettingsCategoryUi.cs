namespace Calratec.CandideUI.PauseMenuUi;

public interface ISettingsCategoryUi
{
    /// <summary>
    /// Provides if the underlying setting model differs from the actual settings.
    /// </summary>
    /// <returns></returns>
    bool HasChanges();
    /// <summary>
    /// Backs up the state of the of the category.
    /// </summary>
    void Undo();
    void UserSave();
}
