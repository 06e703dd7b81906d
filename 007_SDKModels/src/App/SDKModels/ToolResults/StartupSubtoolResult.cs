/*
 * Builds the startup entries of one subtool result from its raw JSON items. ToolID picks one of
 * four item kinds. Only valid items are kept, and each gets its type name and one radio-button
 * flag set from its enabled state. Descriptions are hidden unless the app language starts with
 * "en", and two hard-coded service names are dropped on systems other than Windows 10.
 */
using talnenia.Common;
using talnenia.Controller;
using talnenia.Controller.SQLite;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace talnenia.SDKModels
{
    public class StartupSubtoolResult : ToolResultModelBase
    {
        /// <summary>
        /// An empty string means the setting has not been read yet, so an empty setting is read
        /// again on every access.
        /// </summary>
        private string language = string.Empty;
        public string Language
        {
            get
            {
                //다국어처리 
                if (this.language == String.Empty)//UserDB에서 쿼리 한번만 하기 위해
                    this.language = Settings.AppData.Language;
                return this.language;
            }
        }
        
        public StartupSubtoolResult(object RawResult, ToolResultModelBase parent = null)
             : base(RawResult, parent) { }

        /// <summary>
        /// Any ToolID other than the four listed gives null, and DeserializeItems skips null
        /// results.
        /// </summary>
        internal object GetStartupItem(dynamic item)
        {
            switch (ToolID)
            {
                case SDK.Interop.ToolEnum.getRegistryThreat:
                    return new StartupRegistryItem(item, this);
                case SDK.Interop.ToolEnum.getFolderThreat:
                    return new StartupFolderItem(item, this);
                case SDK.Interop.ToolEnum.getTaskThreat:
                    return new StartupTaskItem(item, this);
                case SDK.Interop.ToolEnum.getServiceThreat:
                    return new StartupServiceItem(item, this);
                default:
                    break;
            }

            return null;
        }

        /// <summary>
        /// The match is exact and case-sensitive, and these names are excluded only when the system
        /// is not Windows 10.
        /// </summary>
        private bool ExcludeCustomItemByName(string name)
        {
            if (name.Equals("AVGIDSAgent") && CommonUtil.IsWindows10() == false)//폐지된 서비스이므로 빼준다(윈도우8에 해당)
                return true;
            if (name.Equals("avgsvc") && CommonUtil.IsWindows10() == false)//아비라 에이전트도 서비스에는 있으나 윈도우10에서만 나와야 한다(아비라가 윈도우 10의 진단결과와 서비스 명이 같음. 오탐 방지)
                return true;

            return false;
        }
        public override void DeserializeItems()
        {
            // The same true value goes to whichever one of the three radio buttons matches the
            // item's state.
            const bool Ischecked = true;

            // type 대입
            base.DeserializeItems();
            if (RawData.items is JArray) // 감염없으면 false리턴해서 items는 Null이 됨
            {
                foreach (var item in RawData.items)
                {
                    StartupItemBase result = GetStartupItem(item);   // ItemBase의 반환형식이 StartupItemBase이므로 동적형변환
                    {
                        if (result != null)
                        {
                            result.Type = this.ShortName;                   // 부모클래스인 ItemBase설정해줌
                            // A null IsValid counts as invalid, so the item is skipped.
                            if (( result.IsValid.HasValue ? result.IsValid.Value : false))
                            {
                                // A null Enabled falls to default, so true selects ON, false
                                // selects OFF and null selects DELAY.
                                switch (result.Enabled)
                                {
                                    case true: { result.ONRadioButton = Ischecked; break; }
                                    case false: { result.OFFRadioButton = Ischecked; break; }
                                    default: { result.DELAYRadioButton = Ischecked; break; }
                                }

                                // For example, "ko-KR" hides the description, while "en-US" keeps
                                // it visible.
                                if (this.Language.StartsWith("en") == false)
                                {
                                    result.DescriptionVisibility = false; // Description visible수정
                                }

                                // This is null when the item has no service_name value, and then
                                // no name check is made.
                                var service_name = item.service_name as JValue;
                                if(service_name != null)
                                {
                                    string name = item.service_name;
                                    
                                    // The item has already been filled in by this point, but
                                    // continue skips the add.
                                    if (ExcludeCustomItemByName(name) == true)
                                        continue;   // 현재 create된 객체는 목록에 추가하지 않음
                                }

                                Items.Add(result); // 리스트 객체 추가
                            }
                        }
                    }
                }
            }
        }
    }
}
