/*
 * Stores one timestamp per user, keyed by UserId, which is both the table key and the
 * Elasticsearch document id. MetadataContentObj is indexed as an object but not mapped to the
 * table. MetadataContent carries it as JSON text, converting in both directions whenever it is
 * read or set.
 */
using Nest;
using Newtonsoft.Json;
using GALREVAN.Framework.Entities.Metadata;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace GALREVAN.NotificationService.Entities
{
    [ElasticsearchType(RelationName = "NotificationUserLastSeen", IdProperty = nameof(UserId))]
    [Table("NotificationUserLastSeen")]
    public class NotificationUserLastSeenEntity : IMetadataContent
    {
        [Key] public virtual Guid UserId { get; set; }
        /// <summary>
        /// No constructor sets this, so an entity that is never assigned keeps DateTime.MinValue.
        /// </summary>
        public virtual DateTime LastSeenAt { get; set; }

        [NotMapped]
        [Nest.Object] public virtual Dictionary<string, string> MetadataContentObj { get; set; }
        /// <summary>
        /// Whitespace or unparsable input clears MetadataContentObj to null without raising an
        /// error.
        /// </summary>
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

        /// <summary>
        /// Validation rejects an entity whose ApplicationId is null.
        /// </summary>
        [Required]
        public string ApplicationId { get; set; }
    }
}
