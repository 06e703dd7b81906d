/*
 * Drives the disk defragmentation tool and relays its progress. PerformDefragAction packs a drive
 * list into a JSON parameter, hands it to the base PerformAction and casts the reply to
 * DiskDefragToolResult. OnCustomData overrides a base hook that receives custom data from the
 * tool. It parses JSON payloads by their type field and wraps them in BitmapUpdate or
 * BitmapComplete arguments. It then raises them on one of four internal events, covering both the
 * main bitmap and the data bitmap.
 */
using talnenia.Controller;
using talnenia.SDK;
using talnenia.SDK.Interop;
using talnenia.SDKModels;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace talnenia.SDKModels
{
    /// <summary>
    /// Carries a whole bitmap, split into one char per element. A null string throws here, and the
    /// catch in OnCustomData then drops the message.
    /// </summary>
    public class BitmapComplete : EventArgs
    {
        public char[] Bitmap { get; private set; }

        public BitmapComplete(string bitmap)
        {
            Bitmap = bitmap.ToCharArray();
        }
    }

    /// <summary>
    /// Pairs a position with a 16-bit value taken from an update payload.
    /// </summary>
    public class BitmapUpdate : EventArgs
    {
        public int Index { get; private set; }
        public short Value { get; private set; }

        public BitmapUpdate(int index, short value)
        {
            Index = index;
            Value = value;
        }
    }

    /// <summary>
    /// Holds a file name with its fragment count and an unmovable flag.
    /// </summary>
    public class FileFound : EventArgs
    {
        public string FileName { get; private set; }
        public long Fragments { get; private set; }
        public bool Unmovable { get; private set; }

        public FileFound(string fileName, long fragments, bool unmovable)
        {
            FileName = fileName;
            Fragments = fragments;
            Unmovable = unmovable;
        }
    }

    public class DiskDefragTool : ToolModelBase
    {
        /// <summary>
        /// Defrag bitmap
        /// </summary>
        internal event BitmapCompleteEventHandler m_BitmapComplete;
        internal event BitmapUpdateEventHandler m_BitmapUpdate;

        /// <summary>
        /// Data Defrag bitmap
        /// </summary>
        internal event BitmapCompleteEventHandler m_DataBitmapComplete;
        internal event BitmapUpdateEventHandler m_DataBitmapUpdate;

        public DiskDefragTool(string profileName) : base(ToolEnum.dfgToolID, profileName)
        {
        }

        /// <summary>
        /// Builds a parameter such as {"drives": ["C:", "D:"]}. If the base returns a result of
        /// another type, the cast throws InvalidCastException.
        /// </summary>
        public DiskDefragToolResult PerformDefragAction(ActionEnum action, List<string> drives)
        {
            var actionparam = new JObject();
            actionparam["drives"] = JToken.FromObject(drives);
            return (DiskDefragToolResult ) PerformAction(action, actionparam.ToString());
        }

        /// <summary>
        /// Fired when bitmap is complete
        /// </summary>
        public event BitmapCompleteEventHandler OnBitmapComplete
        {
            // Each public event forwards subscriptions to an internal backing event. Callers can
            // subscribe from outside, but only this assembly can raise the event.
            add
            {
                m_BitmapComplete += value;
            }
            remove
            {
                m_BitmapComplete -= value;
            }
        }

        /// <summary>
        /// Fired when bitmap is updated
        /// </summary>
        public event BitmapUpdateEventHandler OnBitmapUpdate
        {
            add
            {
                m_BitmapUpdate += value;
            }
            remove
            {
                m_BitmapUpdate -= value;
            }
        }

        /// <summary>
        /// Fired when bitmap is complete
        /// </summary>
        public event BitmapCompleteEventHandler OnDataBitmapComplete
        {
            add
            {
                m_DataBitmapComplete += value;
            }
            remove
            {
                m_DataBitmapComplete -= value;
            }
        }

        /// <summary>
        /// Fired when bitmap is updated
        /// </summary>
        public event BitmapUpdateEventHandler OnDataBitmapUpdate
        {
            add
            {
                m_DataBitmapUpdate += value;
            }
            remove
            {
                m_DataBitmapUpdate -= value;
            }
        }

        /// <summary>
        /// Only cdtJSON data is handled, and any other type is ignored. Update payloads carry index
        /// and value, while complete payloads carry bitmap. For example, an update with index 12
        /// and value 3 raises BitmapUpdate with Index 12 and Value 3.
        /// </summary>
        internal override void OnCustomData(int Index, int ToolID, int Level, int Action, CustomDataType DataType, string Data)
        {
            try
            {
                if (DataType == talnenia.SDK.Interop.CustomDataType.cdtJSON)
                {
                    dynamic jData = JObject.Parse(Data);
                    // The type field picks the branch; a value that matches none of the four cases
                    // raises nothing.
                    DefragEventType type = (DefragEventType) jData.type;

                    // Each branch checks its handler for null, so an event with no subscribers is
                    // skipped instead of throwing.
                    if (type == DefragEventType.etBitmapUpdate && m_BitmapUpdate != null)
                    {
                        // The dynamic casts throw when a field is missing or the value does not
                        // fit a short, and the outer catch then discards the whole message.
                        m_BitmapUpdate(new BitmapUpdate((int)jData.index, (short)jData.value));
                    }
                    else if (type == DefragEventType.etBitmapComplete && m_BitmapComplete != null)
                    {
                        m_BitmapComplete(new BitmapComplete((string)jData.bitmap));
                    }
                    else if (type == DefragEventType.etDataBitmapComplete && m_DataBitmapComplete != null)
                    {
                        // Data-bitmap events reuse the same argument types as the main bitmap;
                        // only the target event differs.
                        m_DataBitmapComplete(new BitmapComplete((string)jData.bitmap));
                    }
                    else if (type == DefragEventType.etDataBitmapUpdate && m_DataBitmapUpdate != null)
                    {
                        m_DataBitmapUpdate(new BitmapUpdate((int)jData.index, (short)jData.value));
                    }
                }
            }
            catch
            {
                /// It is not in a correct JSON format
                DataType = CustomDataType.cdtJSON;
            }
        }
    }
}
