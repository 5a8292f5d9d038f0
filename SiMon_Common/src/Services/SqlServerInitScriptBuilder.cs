/*
 * Builds a T-SQL script that creates a sysadmin login and three databases when they do not yet
 * exist, and returns it as a success or an error through ScriptBuilderResult. Callers set the
 * username and password with the fluent setters before calling CreateInitScript. The StringBuilder
 * extensions end each statement group with a GO batch separator, and CreateDatabase switches to
 * the new database, which is why the main routine returns to master before each next creation.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Text;

using OneOf;
using OneOf.Types;

using SiMon_Common.Extensions;
using SiMon_Common.ReturnValues;

using static System.Net.Mime.MediaTypeNames;

namespace SiMon_Common.Services;

public class SqlServerInitScriptBuilder
{
	private readonly StringBuilder _Builder = new();
	private string _AdminUsername = "";
	private string _AdminPassword = "";

	private const string _MasterDatabase = "master";
	private const string _ConfigDatabase = "simonc";
	private const string _HistoryDatabase = "simonh";
	private const string _DataDatabase = "simond";

	public SqlServerInitScriptBuilder()
	{
	}


	public SqlServerInitScriptBuilder SetAdminUser(string username)
	{
		_AdminUsername = username;
		return this;
	}


	public SqlServerInitScriptBuilder SetAdminPassword(string password)
	{
		_AdminPassword = password;
		return this;
	}


	public ScriptBuilderResult CreateInitScript()
	{
		var builder = _Builder;
		// The builder field is reused, so without Clear a second call would return both scripts
		// joined together.
		builder.Clear();

		var adminUser = _AdminUsername;
		var adminPassword = _AdminPassword;

		// Validation runs after Clear, so an error leaves the builder empty; whitespace-only
		// values count as unset.
		if (string.IsNullOrWhiteSpace(adminUser))
			return new ErrorData("Set admin username").AsError();

		if (string.IsNullOrWhiteSpace(adminPassword))
			return new ErrorData("Set admin password").AsError();


		builder.UseDB(_MasterDatabase);
		builder.CreateSystemUser(adminUser, adminPassword);

		builder.CreateDatabase(_ConfigDatabase);

		builder.UseDB(_MasterDatabase);
		builder.CreateDatabase(_HistoryDatabase);

		builder.UseDB(_MasterDatabase);
		builder.CreateDatabase(_DataDatabase);

		builder.UseDB(_MasterDatabase);

		return builder.ToString().AsSuccess();
	}
}


[GenerateOneOf]
public class ScriptBuilderResult : OneOfBase<Success<string>, Error<ErrorData>>
{
	public ScriptBuilderResult(OneOf<Success<string>, Error<ErrorData>> input) : base(input)
	{
	}


	public static implicit operator ScriptBuilderResult(Success<string> _) => new(_);
	public static explicit operator Success<string>(ScriptBuilderResult _) => _.AsT0;

	public static implicit operator ScriptBuilderResult(Error<ErrorData> _) => new(_);
	public static explicit operator Error<ErrorData>(ScriptBuilderResult _) => _.AsT1;
}


internal static class StringBuilderExtensions
{
	internal static StringBuilder CreateSystemUser(this StringBuilder builder, string username, string password)
	{
		// Single quotes are doubled for string literals and ']' for the bracketed identifier, e.g.
		// O'Brien becomes 'O''Brien' in the WHERE clause but stays [O'Brien] in CREATE LOGIN.
		var usernameLiteral = username?.Replace("'", "''");
		var usernameIdentifier = username?.Replace("]", "]]");
		var passwordLiteral = password?.Replace("'", "''");

		builder.Append("IF NOT EXISTS (SELECT * FROM sys.sql_logins WHERE name = '").Append(usernameLiteral).AppendLine("')");
		builder.AppendLine("BEGIN");
		builder.Append("CREATE LOGIN [").Append(usernameIdentifier).Append("] WITH PASSWORD = '").Append(passwordLiteral).AppendLine("', CHECK_POLICY = OFF;");
		builder.Append("ALTER SERVER ROLE [sysadmin] ADD MEMBER [").Append(usernameIdentifier).AppendLine("];");
		builder.AppendLine("END");
		builder.Commit();

		return builder;
	}


	internal static StringBuilder CreateDatabase(this StringBuilder builder, string database)
	{
		builder.Append("IF NOT EXISTS (SELECT * FROM sys.databases WHERE name = '").Append(database).AppendLine("')");
		builder.AppendLine("BEGIN");
		builder.Append("CREATE DATABASE [").Append(database).AppendLine("];");
		builder.AppendLine("END");
		builder.Commit();
		builder.UseDB(database);
		return builder;
	}



	internal static StringBuilder UseDB(this StringBuilder builder, string db)
	{
		builder.Append("USE [").Append(db).AppendLine("];");
		builder.Commit();
		return builder;
	}


	internal static StringBuilder Commit(this StringBuilder builder)
	{
		// GO is a batch separator read by client tools such as sqlcmd, not a T-SQL statement.
		builder.AppendLine("GO");
		builder.AppendLine();

		return builder;
	}
}
