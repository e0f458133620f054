/*
 * Declares a base URL provider and a production/development environment enum.
 */
using System;
namespace FenviLix
{
	public interface IBaseUrl
	{
		string Get();
	}

	public enum Environment
	{
		Production,
		Development
    }
}
