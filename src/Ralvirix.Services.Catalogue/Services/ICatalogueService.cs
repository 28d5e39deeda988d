/*
 * Exposes the default catalogue that CatalogueService builds once and holds.
 */
using Ralvirix.Services.Catalogue.Models;

namespace Ralvirix.Services.Catalogue.Services {
	public interface ICatalogueService {
		CCatalogue CatalogueDefault { get; }
	}
}
