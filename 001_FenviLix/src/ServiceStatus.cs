/*
 * Three service call outcomes: completed, failed, or ended by an exception.
 */
using System;
using FenviLix.Interface;

namespace FenviLix
{
public enum ServiceStatus
{
    Completed,
    Failed,
    Exception
}
}
