/*
 * Exception that carries only a message, passed unchanged to Exception.
 */
using System;
using DorleZa.Shared.Helpers;
using Shared.Models.Items;

namespace Calratec.Inventory
{
    public class ClientInventoryApplyException : Exception
    {
        public ClientInventoryApplyException(string message) : base(message)
        {
        }
    }
}
