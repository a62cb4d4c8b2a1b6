/*
 * Tests that notification entities keep their values through SQLite and are indexed in
 * Elasticsearch under the expected ids. xUnit builds a new EntityTests for each test, so each test
 * gets its own in-memory database, which the constructor creates and Dispose discards. Save writes
 * each entity through a short-lived context. Reads then use a fresh context, so they come from the
 * database and not from tracked objects. IndexPath sends a document to the in-memory client and
 * returns only the URL path, which holds the index name and the document id.
 */
using Elasticsearch.Net;
using GALREVAN.NotificationService.Entities;
using GALREVAN.NotificationService.Enums;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Nest;
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace GALREVAN.NotificationService.Tests
{
    public class TestDb(SqliteConnection connection) : DbContext
    {
        public DbSet<NotificationEntity> Notifications { get; set; }
        public DbSet<NotificationUserLastSeenEntity> LastSeen { get; set; }

        protected override void OnConfiguring(DbContextOptionsBuilder options) => options.UseSqlite(connection);
    }

    public class EntityTests : IDisposable
    {
        private readonly SqliteConnection _connection = new SqliteConnection("Data Source=:memory:");
        private readonly ElasticClient _client =
            new ElasticClient(new ConnectionSettings(new InMemoryConnection()).DefaultIndex("notifications"));

        public EntityTests()
        {
            // The connection must be open before EnsureCreated, and it stays open for the whole
            // test, because closing it would drop the in-memory database.
            _connection.Open();
            using var db = new TestDb(_connection);
            db.Database.EnsureCreated();
        }

        public void Dispose() => _connection.Dispose();

        private string IndexPath<T>(T document) where T : class =>
            _client.IndexDocument(document).ApiCall.Uri.AbsolutePath;

        private void Save(object entity)
        {
            using var db = new TestDb(_connection);
            db.Add(entity);
            db.SaveChanges();
        }

        [Fact]
        public void NotificationIsIndexedUnderItsId()
        {
            var first = IndexPath(new Notification { Id = "n1", ApplicationId = "app", Title = "first" });
            // Both documents share the id "n1" and get the same path, so indexing again targets
            // the same document and does not add a new one.
            var second = IndexPath(new Notification { Id = "n1", ApplicationId = "app", Title = "second" });

            Assert.Equal("/notifications/_doc/n1", first);
            Assert.Equal(first, second);
        }

        [Fact]
        public void NotificationEntityIsStoredAndReadBackById()
        {
            var metadata = new Dictionary<string, string> { ["k"] = "v" };
            var content = new Dictionary<string, string> { ["body"] = "text" };
            Save(new NotificationEntity
            {
                Id = "n1", ApplicationId = "app", StateObj = NotificationState.Warning,
                MetadataObj = metadata, MetadataContentObj = content
            });
            Save(new NotificationEntity { Id = "n2", ApplicationId = "app" });

            using var db = new TestDb(_connection);
            // Raw SQL reads the table directly. The interpolated id becomes a parameter, and the
            // table name must match the entity's mapped table.
            var read = db.Notifications.FromSql($"SELECT * FROM Notifications WHERE Id = {"n1"}").Single();
            Assert.Equal(NotificationState.Warning, read.StateObj);
            Assert.Equal(metadata, read.MetadataObj);
            Assert.Equal(content, read.MetadataContentObj);
            // "n2" was saved without a StateObj and is expected to read back as Pending.
            Assert.Equal(NotificationState.Pending, db.Notifications.Find("n2").StateObj);
            Assert.Equal("/notifications/_doc/n1", IndexPath(read));
        }

        [Fact]
        public void LastSeenIsStoredAndReadBackByUserId()
        {
            var userId = Guid.NewGuid();
            var lastSeenAt = new DateTime(2026, 12, 1, 8, 30, 0);
            Save(new NotificationUserLastSeenEntity { UserId = userId, ApplicationId = "app", LastSeenAt = lastSeenAt });

            using var db = new TestDb(_connection);
            var read = db.LastSeen.FromSql($"SELECT * FROM NotificationUserLastSeen WHERE UserId = {userId}").Single();
            Assert.Equal(lastSeenAt, read.LastSeenAt);
            // The last-seen record has no Id. Its index path is expected to use UserId, for
            // example "/notifications/_doc/" followed by the Guid.
            Assert.Equal($"/notifications/_doc/{userId}", IndexPath(read));
        }

        [Theory]
        [InlineData("")]
        [InlineData("   ")]
        [InlineData("{not json")]
        public void BadStoredTextReadsAsNull(string text)
        {
            // Both objects start as empty dictionaries rather than null, so a null afterwards
            // proves that setting the text cleared them.
            var entity = new NotificationEntity
            {
                MetadataObj = new Dictionary<string, string>(),
                MetadataContentObj = new Dictionary<string, string>()
            };

            // The theory runs three times, with empty, whitespace-only and malformed JSON text,
            // and each must leave the typed value null.
            entity.State = text;
            entity.Metadata = text;
            entity.MetadataContent = text;

            Assert.Null(entity.StateObj);
            Assert.Null(entity.MetadataObj);
            Assert.Null(entity.MetadataContentObj);
        }
    }
}
