/*
 * Shows how the notification types look both as Elasticsearch documents and as SQLite rows. Each
 * request the in-memory client would send is printed as method, path and body. Then the SQLite
 * create script is printed, a notification and a last-seen record are saved through one context,
 * and both are read back through a second context on the same open connection. The in-memory
 * database lasts only while that connection stays open, so both contexts must share it.
 */
using Elasticsearch.Net;
using GALREVAN.NotificationService.Entities;
using GALREVAN.NotificationService.Enums;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Nest;
using System;
using System.Collections.Generic;
using System.Text;

// No Elasticsearch server here: InMemoryConnection answers every request and keeps what was sent.
var client = new ElasticClient(new ConnectionSettings(new InMemoryConnection())
    .DefaultIndex("notifications").DisableDirectStreaming());

// The request body can be read here only because the settings disable direct streaming, which
// keeps the bytes on the call details.
void Print(IResponse response) => Console.WriteLine(
    $"{response.ApiCall.HttpMethod} {response.ApiCall.Uri.AbsolutePath}\n{Encoding.UTF8.GetString(response.ApiCall.RequestBodyInBytes)}\n");

var userId = Guid.NewGuid();
Print(client.Indices.Create("notifications", c => c.Map<Notification>(m => m.AutoMap())));
// No index is named, so the request goes to the default "notifications" index, with the document
// id taken from the object.
Print(client.IndexDocument(new Notification { Id = "n1", ApplicationId = "app", OwnerId = "u1", Title = "Hello" }));
Print(client.IndexDocument(new NotificationEntity { Id = "n1", ApplicationId = "app", Title = "Hello" }));
Print(client.IndexDocument(new NotificationUserLastSeenEntity { UserId = userId, ApplicationId = "app", LastSeenAt = DateTime.UtcNow }));

using var connection = new SqliteConnection("Data Source=:memory:");
connection.Open();
using (var db = new ExampleDb(connection))
{
    // The script is printed before EnsureCreated runs it, so the output shows the tables that are
    // about to exist.
    Console.WriteLine(db.Database.GenerateCreateScript());
    db.Database.EnsureCreated();
    db.Add(new NotificationEntity
    {
        Id = "n1", ApplicationId = "app", Title = "Hello", StateObj = NotificationState.Success,
        MetadataObj = new Dictionary<string, string> { ["orderId"] = "42" }
    });
    db.Add(new NotificationUserLastSeenEntity { UserId = userId, ApplicationId = "app", LastSeenAt = DateTime.UtcNow });
    db.SaveChanges();
}
// A fresh context has nothing tracked, so Find must load the rows that the first context saved.
using (var db = new ExampleDb(connection))
{
    var notification = db.Notifications.Find("n1");
    // State and Metadata are the stored text forms, printed next to the typed StateObj.
    Console.WriteLine($"State: {notification.State}, StateObj: {notification.StateObj}, Metadata: {notification.Metadata}");
    Console.WriteLine($"LastSeenAt: {db.LastSeen.Find(userId).LastSeenAt:O}");
}

class ExampleDb(SqliteConnection connection) : DbContext
{
    public DbSet<NotificationEntity> Notifications { get; set; }
    public DbSet<NotificationUserLastSeenEntity> LastSeen { get; set; }

    /// <summary>
    /// The open connection is passed in rather than a connection string, so every context sees the
    /// same in-memory database.
    /// </summary>
    protected override void OnConfiguring(DbContextOptionsBuilder options) => options.UseSqlite(connection);
}
