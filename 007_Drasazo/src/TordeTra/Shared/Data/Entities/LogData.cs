/*
 * Entity for one stored log record: the database assigns Id, and each new instance stamps itself
 * with the current Unix time in milliseconds and a new Guid.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TordeTra.Shared.Data.Entities
{
	public class LogData
	{
		[Key]
		[DatabaseGenerated(DatabaseGeneratedOption.Identity)]
		public int Id { get; set; }
		public string? SessionId { get; set; }
		public string Component { get; set; } = "";
		public string Msg { get; set; } = "";
		public string Level { get; set; } = "";
		public long Timestamp { get; set; } = DateTimeOffset.Now.ToUnixTimeMilliseconds();
		public Guid Guid { get; set; } = Guid.NewGuid();
	} // class LogData
}
