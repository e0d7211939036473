/*
 * Holds one page of a playlist JSON response. The DataMember properties are named after the keys
 * content_html, load_more_widget_html and continuation, so a data-contract serializer fills the
 * three private fields through their setters. The getters then pass the HTML strings on to
 * callers.
 */
using System.Runtime.Serialization;

namespace YouViewer
{
    /// <summary>
    /// 从 JSON 对象获取的数据用字符串来保存
    /// </summary>
    [DataContract]
    sealed class PlayListJsonObject
    {
        string contentHtml;

        string loadMoreWidgetHtml;

        string continuationToken;

        [DataMember]
        internal string content_html
        {
            get
            {
                return contentHtml;
            }
            set
            {
                contentHtml = value;
            }
        }
        [DataMember]
        internal string load_more_widget_html
        {
            get
            {
                return loadMoreWidgetHtml;
            }
            set
            {
                loadMoreWidgetHtml = value;
            }
        }
        [DataMember]
        internal string continuation
        {
            get
            {
                return continuationToken;
            }
            set
            {
                continuationToken = value;
            }
        }

        /// <summary>
        /// 用来查找下一页 continuation 的文本
        /// </summary>
        internal string GetLoadMoreWidgetHtml()
        {
            // A missing widget yields an empty string, so a text search for the next continuation
            // needs no null check.
            return loadMoreWidgetHtml ?? string.Empty;
        }

        /// <summary>
        /// 本页的条目
        /// </summary>
        internal string GetContentHtml()
        {
            // Unlike the widget getter, this returns null when content_html was absent.
            return contentHtml;
        }
    }
}
