// TEMPORARY placeholders so the app builds while the real classes are written. Each worker deletes its own
// class from this file when its real one exists. This file is deleted at the end.
using System; using System.Threading.Tasks; using GarleRex.Services; using GarleRex.ViewModels.Base; using Valbevex.Domain; using Valbevex.Domain.Models;
namespace GarleRex.ViewModels {
}
