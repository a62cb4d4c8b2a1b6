/*
 * Defines one notification record, stored both as a row in the Notifications table and as an
 * Elasticsearch document keyed by Id. Three values (state, metadata and metadata content) are held
 * as typed, unmapped properties, and each has a JSON string twin that the table maps. Setting a
 * string parses it into the typed property, and reading it serializes the typed property back.
 * Blank or unparsable JSON quietly becomes null instead of throwing. The constructor sets the
 * defaults for a new notification: unread, not yet sent, Pending, and created now in UTC.
 */
using Nest;
using Newtonsoft.Json;
using GALREVAN.Framework.Entities.Metadata;
using GALREVAN.NotificationService.Enums;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace GALREVAN.NotificationService.Entities
{
    [ElasticsearchType(RelationName = "Notification", IdProperty = nameof(Id))]
    [Table("Notifications")]
    public class NotificationEntity : IMetadataContent
    {
        /// <summary>
        /// Id is both the table key and the Elasticsearch document id, through IdProperty on the
        /// type.
        /// </summary>
        [Key] public virtual string Id { get; set; }
        /// <summary>
        /// Keyword fields are indexed as exact values for filtering rather than as analyzed text.
        /// </summary>
        [Keyword] public virtual string OwnerId { get; set; }
        public virtual string Title { get; set; }
        public virtual string Message { get; set; }
        public virtual string Icon { get; set; }
        /// <summary>
        /// The working copy of the state. It is not mapped to the table, which stores the State
        /// string instead.
        /// </summary>
        [NotMapped] public NotificationState? StateObj { get; set; }
        /// <summary>
        /// The getter serializes StateObj on every read, so a null StateObj gives a null column.
        /// Any exception from deserializing is swallowed and gives null, so a corrupt stored value
        /// loads as no state rather than failing the whole read.
        /// </summary>
        [Keyword] public virtual string State
        {
            get
            {
                return StateObj != null ? JsonConvert.SerializeObject(StateObj) : null;
            }
            set
            {
                if (string.IsNullOrWhiteSpace(value))
                {
                    StateObj = null;
                }
                else
                {
                    try
                    {
                        StateObj = JsonConvert.DeserializeObject<NotificationState>(value);
                    }
                    catch
                    {
                        StateObj = null;
                    }
                }
            }
        }

        public virtual bool IsSentToDevices { get; set; }
        public virtual DateTime CreatedAt { get; set; }
        public virtual string CreatedByUserId { get; set; }
        public virtual string CreatedByUserName { get; set; }
        [Keyword] public virtual string ObjectId { get; set; }
        [Keyword] public virtual string ObjectCode { get; set; }
        [Keyword] public virtual string Module { get; set; }
        public virtual bool IsRead { get; set; }
        [NotMapped]
        [Nest.Object] public virtual Dictionary<string, string> MetadataObj { get; set; }
        /// <summary>
        /// This follows the same round trip as State. For example, setting {"a":"1"} yields a
        /// dictionary holding a→1, and the getter serializes that dictionary back to JSON.
        /// </summary>
        public virtual string Metadata
        {
            get
            {
                return MetadataObj != null ? JsonConvert.SerializeObject(MetadataObj) : null;
            }
            set
            {
                if (string.IsNullOrWhiteSpace(value))
                {
                    MetadataObj = null;
                }
                else
                {
                    try
                    {
                        MetadataObj = JsonConvert.DeserializeObject<Dictionary<string, string>>(value);
                    }
                    catch
                    {
                        MetadataObj = null;
                    }
                }
            }
        }
        [NotMapped]
        [Nest.Object] public virtual Dictionary<string, string> MetadataContentObj { get; set; }
        public virtual string MetadataContent
        {
            get
            {
                return MetadataContentObj != null ? JsonConvert.SerializeObject(MetadataContentObj) : null;
            }
            set
            {
                if (string.IsNullOrWhiteSpace(value))
                {
                    MetadataContentObj = null;
                }
                else
                {
                    try
                    {
                        MetadataContentObj = JsonConvert.DeserializeObject<Dictionary<string, string>>(value);
                    }
                    catch
                    {
                        MetadataContentObj = null;
                    }
                }
            }
        }
        public virtual string MetaContentType { get; set; }
        public virtual string SearchKeywords { get; set; }

        /// <summary>
        /// Required makes data-annotation validation reject a null ApplicationId.
        /// </summary>
        [Required]
        public string ApplicationId { get; set; }



        /// <summary>
        /// Object materializers that later assign State or CreatedAt overwrite these defaults.
        /// </summary>
        public NotificationEntity()
        {
            IsRead = false;
            IsSentToDevices = false;
            StateObj = NotificationState.Pending;
            CreatedAt = DateTime.UtcNow;
        }
    }
}
