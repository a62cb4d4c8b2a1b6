using Nest;
using GALREVAN.Framework.Common;
using GALREVAN.NotificationService.Enums;
using System;
using System.ComponentModel.DataAnnotations;

namespace GALREVAN.NotificationService.Entities
{
    /// <summary>
    /// The document id in the search index is taken from Id, so saving two records with the same Id
    /// overwrites the earlier one.
    /// </summary>
    [ElasticsearchType(RelationName = "Notification", IdProperty = "Id")]
    public class Notification : IMetadataObject
    {
        /// <summary>
        /// New records start unread, unsent and in the NEW state.
        /// </summary>
        public Notification()
        {
            IsRead = false;
            IsSentToDevices = false;
            State = NotificationState.NEW;
            // Local server time, not UTC, so readers comparing CreatedAt across time zones must
            // convert; the constructor sets it only once, when the record is first built.
            CreatedAt = DateTime.Now; 
        }
        #region Properties

        [Required]
        public string ApplicationId { get; set; }

        public string Id { get; set; }


        /// <summary>
        /// Id user chủ của notification
        /// </summary>
        [Keyword]
        public string OwnerId { get; set; }

        public string Title { get; set; }

        public string Message { get; set; }

        public string Icon { get; set; }
        
        /// <summary>
        /// Mapped as keyword, so the state is matched exactly rather than analysed as text.
        /// </summary>
        [Keyword]
        public NotificationState State { get; set; }

        public bool IsSentToDevices { get; set; }

        public DateTime CreatedAt { get; set; }

        [Keyword]
        public string ObjectId { get; set; }

        [Keyword]
        public string Module { get; set; }

        public bool IsRead { get; set; } 

        /// <summary>
        /// Chi tiết nội dung báo bao gồm các thông tin thêm và nội dung thực đang chạm vào.
        /// </summary>
        public object MetadataContent { get; set; }

        /// <summary>
        /// Từ khóa dùng để search trong Full text.
        /// </summary> 
        public string SearchKeywords { get; set; }
        #endregion

    }
}
