using ACPresentation.Command;
using ACResources;
using SM.Attack.ViewModels;
using SMCommon;
using SMCommon.Exceptions;
using SMCommon.Models.Actions;
using SMCommon.Models.Entitlements;
using SMCommon.Models.Grid.Defrag;
using SMCommon.RepairComponentSupport;
using System.Timers;

namespace SystemMechanic
{
    public delegate void AnimationHandler(object sender, AnimationEventArgs e);
}
