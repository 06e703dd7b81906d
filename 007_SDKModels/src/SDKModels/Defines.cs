namespace talnenia.SDKModels
{
  using System;

  using talnenia.SDK.Interop;

  /// <summary>
  /// Event handler for bitmap complete.
  /// </summary>
  /// <param name="e">The bitmap complete args.</param>
  public delegate void BitmapCompleteEventHandler(BitmapComplete e);

  /// <summary>
  /// Event handler for bitmap update.
  /// </summary>
  /// <param name="e">The bitmap update args.</param>
  public delegate void BitmapUpdateEventHandler(BitmapUpdate e);

  /// <summary>
  /// Contains the defrag event types.
  /// </summary>
  internal enum DefragEventType
  {
    /// <summary>
    /// Indicates a bitmap update event.
    /// </summary>
    etBitmapUpdate = 0,

    /// <summary>
    /// Indicates a bitmap complete event.
    /// </summary>
    etBitmapComplete = 1,

    /// <summary>
    /// Indicates a data bitmap update event.
    /// </summary>
    etDataBitmapUpdate = 2,

    /// <summary>
    /// Indicates a data bit map complete event.
    /// </summary>
    etDataBitmapComplete = 3,

    /// <summary>
    /// Indicates a file found event.
    /// </summary>
    etFileFound = 4
  }

  /// <summary>
  /// Eventhandler for file found.
  /// </summary>
  /// <param name="e">The file found args.</param>
  public delegate void FileFoundEventHandler(FileFound e);

  /// <summary>
  /// The pending action event handler,
  /// </summary>
  /// <param name="toolId">The tool the action relates to.</param>
  /// <param name="action">The action - see <see cref="ActionEnum"/>.</param>
  /// <param name="pending">A value indicating if it is a pending action.</param>
  public delegate void PendingActionHandler(ToolEnum toolId, ActionEnum action, bool pending);

  /// <summary>
  /// Profile class for aliases.
  /// </summary>
  public static class Profile
  {
    /// <summary>
    /// Default profile name for Active care. It includes:
    /// - Bluetooth,
    /// - Diskdefrag,
    /// - Errors,
    /// - Speedboost,
    /// - etc
    /// </summary>
    public const string Recommended = "recommended";

    /// <summary>
    /// Deep profrile name for Active care. It includes:
    /// - Recommended,
    /// - Expired certificates,
    /// - Temporary files,
    /// - etc
    /// </summary>
    public const string Deep = "deep";

    /// <summary>
    /// Profile name for the wizard.
    /// </summary>
    public const string Wizard = "wizard";

    /// <summary>
    /// Profile Activecare
    /// </summary>
    public const string Activecare = "activecare";

    /// <summary>
    /// Profile DiskDefrag
    /// </summary>
    public const string DiskDefrag = "diskdefrag";

    /// <summary>
    /// Profile DataDefrag
    /// </summary>
    public const string DataDefrag = "datadefrag";

    /// <summary>
    /// Profile for the BoostNet for resetting the TCP parameters to their
    /// original state.
    /// </summary>
    public const string OriginalTCP = "original_tcp";

    /// <summary>
    /// Profile for the BoostNet for resetting the TCP parameters to their
    /// default state.
    /// </summary>
    public const string DefaultTCP = "default_tcp";

    /// <summary>
    /// Profile to scan the system drive for junk using the diskanalysis helper
    /// tool.
    /// </summary>
    public const string SystemDrive = "system_drive";
  }

  /// <summary>
  /// Profile names of the security info tool.
  /// </summary>
  public static class ToolName
  {
    /// <summary>
    /// Profile for the firewall state.
    /// </summary>
    public const string Firewall = "firewall";
  }

  /// <summary>
  /// The direction in which a result list is sorted.
  /// </summary>
  public enum SortDirection
  {
    /// <summary>
    /// Members take implicit values, Ascending = 0 and Descending = 1, so an unset SortDirection
    /// field reads as Ascending.
    /// </summary>
    Ascending,
    Descending
  }

  /// <summary>
  /// The startup item category (the engine's "category" value).
  /// </summary>
  public enum TUDCategory
  {
    /// <summary>
    /// Values are implicit and follow declaration order, from Unknown = 0 to Start_Slowdown = 10.
    /// The summary ties them to the engine's category value, so inserting or reordering a member
    /// would shift every later number. New members belong at the end. Unknown, being 0, is also
    /// what an unset field of this type holds.
    /// </summary>
    Unknown,
    Safe,
    SafeToRemove,
    UnnecessaryDangerous,
    UserChoiceUnknown,
    Nonremovable,
    Invalid,
    Unsafe,
    Unbootable,
    /// <summary>
    /// Start_Failure is 9 and Start_Slowdown is 10 only because of their position after Unbootable.
    /// </summary>
    Start_Failure,
    Start_Slowdown
  }

  /// <summary>
  /// The registry problem type enum.
  /// </summary>
  public enum RegProblemType
  {
    /// <summary>
    /// Indicates an invalid registry key.
    /// </summary>
    InvalidKey = 0,

    /// <summary>
    /// Indicates a invalid registry value.
    /// </summary>
    InvalidValue = 1
  }

  /// <summary>
  /// Event handler for security results updated.
  /// </summary>
  /// <param name="sender">The sender.</param>
  /// <param name="e">The result arguments.</param>
  public delegate void ResultUpdateEventHandler(object sender, ResultUpdateEventArgs e);

  /// <summary>
  /// SR file condition.
  /// </summary>
  public enum SRFileCondition
  {
    /// <summary>
    /// Indicates a condition that is poor.
    /// </summary>
    Poor = 0,

    /// <summary>
    /// Indicates a condition that is moderate.
    /// </summary>
    Moderate = 1,

    /// <summary>
    /// Indicates a condition that is good.
    /// </summary>
    Good = 2,

    /// <summary>
    /// Indicates a unknown condition.
    /// </summary>
    Unknown = 3
  }

  /// <summary>
  /// Eventhandler for SR file found.
  /// </summary>
  /// <param name="sender">The sender.</param>
  /// <param name="e">The SR file found arguments.</param>
  public delegate void SRFileFoundEventHandler(object sender, SRFileFound e);

  /// <summary>
  /// The security product state enum.
  /// </summary>
  public enum SecurityProductState
  {
    /// <summary>
    /// The security protection is on.
    /// </summary>
    On = 0,

    /// <summary>
    /// The security protection is off.
    /// </summary>
    Off = 1,

    /// <summary>
    /// The security protection is snoozed.
    /// </summary>
    Snoozed = 2,

    /// <summary>
    /// The subscription of the security protection has expired.
    /// </summary>
    Expired = 3,

    /// <summary>
    /// The security protection is on.
    /// </summary>
    Enabled = On
  }

  /// <summary>
  /// Enum that indicate which wipe method to use.
  /// </summary>
  public enum TWipeMethods
  {
    /// <summary>
    /// DOD wipe method. Wipes the drive free space 3 times.
    /// This is the standard method.
    /// </summary>
    twmDOD,

    /// <summary>
    /// Let the customer define a custom pattern how
    /// the free space should be overwritten.
    /// </summary>
    twmCustomPattern,

    /// <summary>
    /// Let the customer define a custom pattern how
    /// the free space should be overwritten. In this
    /// custom pattern it is possible to overwrite it
    /// by using random pattern.
    /// </summary>
    twmCustomRandom,

    /// <summary>
    /// Writes the Linux boot image to the drive (bootable USB).
    /// </summary>
    Linux
  }

  /// <summary>
  /// Event handler for a tool action result.
  /// </summary>
  /// <param name="sender">The sender.</param>
  /// <param name="e">The action event arguments.</param>
  public delegate void ToolActionEventHandler(object sender, ActionEventArgs e);

  /// <summary>
  /// Event handler for a cancel event.
  /// </summary>
  /// <param name="sender">The sender.</param>
  /// <param name="e">The cancel event arguments.</param>
  public delegate void ToolCancelEventHandler(object sender, ToolCancelEventArg e);

  /// <summary>
  /// Event handler for a current path event.
  /// </summary>
  /// <param name="sender">The sender.</param>
  /// <param name="e">The path event arguments.</param>
  public delegate void ToolCurrentPathEventHandler(object sender, PathEventArgs e);

  /// <summary>
  /// Event handler for a tool item found event.
  /// </summary>
  /// <param name="sender">The sender.</param>
  /// <param name="e">The item event arguments.</param>
  public delegate void ToolItemFoundEventHandler(object sender, ItemEventArgs e);

  /// <summary>
  /// Event handler for a tool progress event.
  /// </summary>
  /// <param name="sender">The sender.</param>
  /// <param name="e">The progress event arguments.</param>
  public delegate void ToolProgressEventHandler(object sender, ProgressEventArgs e);

  /// <summary>
  /// Event handler for a tool reset cancel event.
  /// </summary>
  /// <param name="sender">The sender.</param>
  /// <param name="e">The cancel event arguments.</param>
  public delegate void ToolResetCancelEventHandler(object sender, ToolCancelEventArg e);

  /// <summary>
  /// Event handler to communicate the selection of a security tool result.
  /// </summary>
  /// <param name="selectedItem">The selected item.</param>
  /// <param name="isSelected">A value indicating whether the item is selected.</param>
  public delegate void ToolResultSelectionHandler(BaseProblemItem selectedItem, bool isSelected);

  /// <summary>
  /// Event handler for a ItemsSelectedChanged event.
  /// </summary>
  /// <param name="isSelected">A value indicating wether all security tool items are checked/unchecked or not.</param>
  public delegate Boolean ToolsSelectedAllHandler(bool? isSelected);

  /// <summary>
  /// View settings for PC Maintanence.
  /// </summary>
  public static class ViewSettings
  {
    /// <summary>
    /// Property to show keep button on the view or not
    /// </summary>
    public static bool ShowKeepOnButton;

    /// <summary>
    /// Property whether the is item is modifed or not
    /// </summary>
    public static bool ItemsModified;
  }

  /// <summary>
  /// Event handler for a windows updated event.
  /// </summary>
  /// <param name="toolId">The tool id of the security product reporting the updated.</param>
  public delegate void WindowsUpdatedHandler(ToolEnum toolId);

  /// <summary>
  /// Enum that indicates which wipe method to use.
  /// </summary>
  public enum WipeMethodEnum
  {
    /// <summary>
    /// <para> DOD wipe method</para>
    /// <para> Wipes the drive free space 3 times.</para>
    /// <para> This is the standard method.</para>
    /// </summary>
    DOD = 0,

    /// <summary>
    /// <para> Let the customer define a custom pattern how</para>
    /// <para> the free space should be overwritten. </para>
    /// </summary>
    CustomPattern = 1,

    /// <summary>
    /// <para> Let the customer define a custom pattern how</para>
    /// <para> the free space should be overwritten.</para>
    /// <para> In this custom pattern it is possible to</para>
    /// <para> overwrite it by using random pattern.</para>
    /// </summary>
    RandomPattern = 2
  }
}
