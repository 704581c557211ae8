/*
 * A note with a type, subject, content and time of addition, plus a list view that carries only
 * the id, subject and time and leaves out the content.
 */
using System;
using PELDEBEX.ServerCluster.Entity;

namespace PELDEBEX.ServerCluster.Module
{
    [Serializable]
    public class Note : EntityBase
    {
        public Guid NoteTypeId { get; set; }
        public string Subject { get; set; }
        public string Content { get; set; }
        public DateTime AdditionTime { get; set; }
    }

    [Serializable]
    public class NoteListView
    {
        public NoteListView()
        {
        }

        public NoteListView(Note note)
        {
            Id = note.Id;
            Subject = note.Subject;
            AdditionTime = note.AdditionTime;
        }

        public Guid Id { get; set; }
        public string Subject { get; set; }
        public DateTime AdditionTime { get; set; }
    }
}
