/*
 * Holds an ItemField's preset strings as a bindable list that serialises to and from a JSON array.
 * FromJson builds the list from the stored text and then attaches the owning ItemField. From then
 * on, OnListChanged pushes the whole list back into the owner's ValuesData after every change, so
 * the stored text keeps pace with the list.
 */
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using DevExpress.Xpo;
using Expand.Extensions;
namespace Expand.Data.Objects
{
    [CollectionDataContract]
    public class ItemFieldValueCollection : BindingList<string>
    {
        /// <summary>
        /// Owner that receives the JSON after each change. While it is null, changes stay in memory
        /// only.
        /// </summary>
        private ItemField _projecttasktype;
        public ItemFieldValueCollection()
        {
        }
        public ItemFieldValueCollection(ItemField TaskType)
        {
            SetProjectTaskType(TaskType);
        }
        /// <summary>
        /// Null or empty text gives an empty list with the owner attached. Text that fails to
        /// deserialise also gives an empty list, because any exception is caught and the stream is
        /// disposed first.
        /// </summary>
        public static ItemFieldValueCollection FromJson(ItemField tasktype, string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return new ItemFieldValueCollection(tasktype);
            }
            var ser = new DataContractJsonSerializer(typeof(ItemFieldValueCollection));
            var istr = json.AsStream();
            try
            {
                var result = (ItemFieldValueCollection)ser.ReadObject(istr);
                istr.Dispose();
                istr = null;
                // The owner is attached only after ReadObject finishes, so the items added while
                // reading are not written back into ValuesData.
                return result.SetProjectTaskType(tasktype);
            }
            catch (System.Exception)
            {
                if (istr != null)
                {
                    istr.Dispose();
                    istr = null;
                }
                return new ItemFieldValueCollection(tasktype);
            }
        }
        public static string ToJson(ItemFieldValueCollection values)
        {
            var ser = new DataContractJsonSerializer(typeof(ItemFieldValueCollection));
            using (var ms = new System.IO.MemoryStream())
            {
                ser.WriteObject(ms, values);
                // Rewinds to the start, since WriteObject leaves the position at the end and
                // ReadToEnd would otherwise return an empty string.
                ms.Seek(0, System.IO.SeekOrigin.Begin);
                using (var sr = new System.IO.StreamReader(ms))
                    return sr.ReadToEnd();
            }
        }
        public ItemFieldValueCollection SetProjectTaskType(ItemField tasktype)
        {
            _projecttasktype = tasktype;
            return this;
        }

        public string ToJson()
        {
            return ToJson(this);
        }
        /// <summary>
        /// Every kind of change re-serialises the full list. For example, adding "B" to ["A"] sets
        /// the owner's ValuesData to ["A","B"].
        /// </summary>
        protected override void OnListChanged(ListChangedEventArgs e)
        {
            base.OnListChanged(e);
            if (_projecttasktype != null)
            {
                _projecttasktype.ValuesData = ToJson();
            }
        }
    }
}
