// Stands in for the native mesh library at2meshdll (not available here).
// Written from its callers only, the P/Invoke declarations in src/At2MeshDllWrapper, and does
// just what they call. build.sh exports each at2m_<Name> below under the decorated name listed in
// exports.txt. Nothing throws across the boundary: invalid input (unknown handle, wrong dimension,
// index out of range) prints one line to stderr, changes nothing and leaves outputs empty.
#include <algorithm>
#include <cmath>
#include <cstdio>
#include <cstdlib>
#include <cstring>
#include <mutex>
#include <set>
#include <utility>
#include <vector>

#define EXPORT extern "C" __attribute__((visibility("default")))

// Array_float / Array_int of CommonTypes.cs: data, item count, item dimension.
struct ArrayF { float* item_data; int item_count; int item_dimension; };
struct ArrayI { int* item_data; int item_count; int item_dimension; };

// The structs of ToothSegmentation.cs; eSegmentType and eToothDirection are uint.
struct MeshInfo { unsigned direction; unsigned selectioncount; unsigned* selection; };
struct VertexInfo { float* vertexdata; unsigned vertexcount; };
struct TriangleInfo { unsigned* indexdata; unsigned trianglecount; };
struct SegmentationInfo { int* segmentnumber; unsigned* segmenttype; int vertexcount; int segmentcount; float* segmentmatrix; };

// A mesh handle points to one of these: xyz per vertex, three vertex indices per triangle.
struct Mesh {
    std::vector<float> v;
    std::vector<int> t;
    int nv() const { return (int)(v.size() / 3); }
};

static std::mutex liveLock;
static std::set<Mesh*> live;

static void fail(const char* fn, const char* why) { fprintf(stderr, "at2meshdll: %s: %s\n", fn, why); }

static Mesh* find(void* h, const char* fn) {
    std::lock_guard<std::mutex> g(liveLock);
    if (live.count((Mesh*)h)) return (Mesh*)h;
    fail(fn, "unknown mesh handle");
    return nullptr;
}

template <class A> static bool valid(const A& a, int dim) {
    return a.item_dimension == dim && a.item_count >= 0 && (a.item_count == 0 || a.item_data);
}

template <class T> static bool inRange(const std::vector<T>& idx, long long n) {
    for (T i : idx) if ((long long)i < 0 || (long long)i >= n) return false;
    return true;
}

// Fills an output array with a newly allocated copy; DeleteOutputArray* frees it.
template <class A, class T> static void put(A* out, const std::vector<T>& d, int dim) {
    out->item_data = nullptr;
    if (!d.empty()) {
        out->item_data = (T*)malloc(d.size() * sizeof(T));
        memcpy(out->item_data, d.data(), d.size() * sizeof(T));
    }
    out->item_count = (int)(d.size() / dim);
    out->item_dimension = dim;
}

template <class A> static void clear(A* out) { if (out) *out = A{}; }

// Reads a selection of dimension 1 with indices below n; false (after a message) otherwise.
static bool selection(const ArrayI& a, int n, std::vector<int>& s, const char* fn) {
    if (!valid(a, 1)) return fail(fn, "selection must have dimension 1"), false;
    s.assign(a.item_data, a.item_data + a.item_count);
    if (!inRange(s, n)) return fail(fn, "selection index out of range"), false;
    return true;
}

static std::vector<char> flags(const std::vector<int>& s, int n) {
    std::vector<char> f(n, 0);
    for (int i : s) f[i] = 1;
    return f;
}

static bool load(Mesh& m, const ArrayF& v, const ArrayI& t, const char* fn) {
    if (!valid(v, 3) || !valid(t, 3)) return fail(fn, "vertices and triangles must have dimension 3"), false;
    m.v.assign(v.item_data, v.item_data + 3 * v.item_count);
    m.t.assign(t.item_data, t.item_data + 3 * t.item_count);
    if (!inRange(m.t, v.item_count)) return fail(fn, "triangle index out of range"), false;
    return true;
}

// Sum of the (area-weighted) face normals around each vertex, normalized; zero if none.
static std::vector<float> normals(const Mesh& m) {
    std::vector<float> n(m.v.size(), 0.f);
    for (size_t i = 0; i < m.t.size(); i += 3) {
        const float *a = &m.v[3 * m.t[i]], *b = &m.v[3 * m.t[i + 1]], *c = &m.v[3 * m.t[i + 2]];
        float e[3], f[3];
        for (int k = 0; k < 3; k++) e[k] = b[k] - a[k], f[k] = c[k] - a[k];
        float x[3] = {e[1] * f[2] - e[2] * f[1], e[2] * f[0] - e[0] * f[2], e[0] * f[1] - e[1] * f[0]};
        for (int j = 0; j < 3; j++)
            for (int k = 0; k < 3; k++) n[3 * m.t[i + j] + k] += x[k];
    }
    for (size_t i = 0; i < n.size(); i += 3) {
        float l = std::sqrt(n[i] * n[i] + n[i + 1] * n[i + 1] + n[i + 2] * n[i + 2]);
        if (l > 0) for (int k = 0; k < 3; k++) n[i + k] /= l;
    }
    return n;
}

// From each vertex to the average of its neighbours (vertices sharing an edge); zero if none.
static std::vector<float> towardNeighbours(const Mesh& m) {
    std::vector<std::vector<int>> nb(m.nv());
    for (size_t i = 0; i < m.t.size(); i += 3)
        for (int j = 0; j < 3; j++) {
            nb[m.t[i + j]].push_back(m.t[i + (j + 1) % 3]);
            nb[m.t[i + j]].push_back(m.t[i + (j + 2) % 3]);
        }
    std::vector<float> d(m.v.size(), 0.f);
    for (int v = 0; v < m.nv(); v++) {
        std::sort(nb[v].begin(), nb[v].end());
        nb[v].erase(std::unique(nb[v].begin(), nb[v].end()), nb[v].end());
        if (nb[v].empty()) continue;
        for (int k = 0; k < 3; k++) {
            float s = 0;
            for (int u : nb[v]) s += m.v[3 * u + k];
            d[3 * v + k] = s / nb[v].size() - m.v[3 * v + k];
        }
    }
    return d;
}

// Border edges are used by exactly one triangle; returned as (a, b) in that triangle's winding.
static std::vector<std::pair<int, int>> borderEdges(const Mesh& m) {
    auto edge = [&](size_t i) { return std::make_pair(m.t[i], m.t[i % 3 == 2 ? i - 2 : i + 1]); };
    auto key = [](std::pair<int, int> e) { return std::make_pair(std::min(e.first, e.second), std::max(e.first, e.second)); };
    std::vector<std::pair<int, int>> all, e;
    for (size_t i = 0; i < m.t.size(); i++) all.push_back(key(edge(i)));
    std::sort(all.begin(), all.end());
    for (size_t i = 0; i < m.t.size(); i++) {
        auto r = std::equal_range(all.begin(), all.end(), key(edge(i)));
        if (r.second - r.first == 1) e.push_back(edge(i));
    }
    return e;
}

// Connected pieces (vertices joined by triangles), numbered by their lowest vertex index.
// Gives the piece of each vertex, -1 for vertices used by no triangle.
static std::vector<int> pieces(const std::vector<int>& t, int nv, int& count) {
    std::vector<int> up(nv), piece(nv, -1), number(nv, -1);
    for (int v = 0; v < nv; v++) up[v] = v;
    auto root = [&](int x) { while (up[x] != x) x = up[x] = up[up[x]]; return x; };
    for (size_t i = 0; i < t.size(); i += 3) {
        up[root(t[i + 1])] = root(t[i]);
        up[root(t[i + 2])] = root(t[i]);
    }
    std::vector<char> used(nv, 0);
    for (int i : t) used[i] = 1;
    count = 0;
    for (int v = 0; v < nv; v++) {
        if (!used[v]) continue;
        int r = root(v);
        if (number[r] < 0) number[r] = count++;
        piece[v] = number[r];
    }
    return piece;
}

// Keeps vertex v if keepV[v] and triangle i if keepT[i] and all its vertices stay; re-indexes.
static void compact(Mesh& m, const std::vector<char>& keepV, const std::vector<char>& keepT) {
    std::vector<int> index(m.nv(), -1);
    std::vector<float> v;
    for (int i = 0; i < m.nv(); i++)
        if (keepV[i]) {
            index[i] = (int)(v.size() / 3);
            v.insert(v.end(), &m.v[3 * i], &m.v[3 * i] + 3);
        }
    std::vector<int> t;
    for (size_t i = 0; i < m.t.size(); i += 3) {
        int a = index[m.t[i]], b = index[m.t[i + 1]], c = index[m.t[i + 2]];
        if (keepT[i / 3] && a >= 0 && b >= 0 && c >= 0) t.insert(t.end(), {a, b, c});
    }
    m.v.swap(v);
    m.t.swap(t);
}

// Removes the triangles not kept, and the vertices that only removed triangles used.
// Vertices that no triangle used before stay.
static void removeTriangles(Mesh& m, const std::vector<char>& keepT) {
    std::vector<char> kept(m.nv(), 0), removed(m.nv(), 0);
    for (size_t i = 0; i < m.t.size(); i++) (keepT[i / 3] ? kept : removed)[m.t[i]] = 1;
    std::vector<char> keepV(m.nv());
    for (int v = 0; v < m.nv(); v++) keepV[v] = kept[v] || !removed[v];
    compact(m, keepV, keepT);
}

// ---- Exchange.cs ----

EXPORT void at2m_CreateTriangleMesh(ArrayF vertices, ArrayI triangles, void** handle) {
    if (!handle) return fail("CreateTriangleMesh", "no handle pointer");
    *handle = nullptr;
    Mesh* m = new Mesh;
    if (!load(*m, vertices, triangles, "CreateTriangleMesh")) return delete m;
    std::lock_guard<std::mutex> g(liveLock);
    live.insert(m);
    *handle = m;
}

// A null handle is ignored, as free(NULL) is.
EXPORT void at2m_DeleteTriangleMesh(void* handle) {
    if (!handle) return;
    std::lock_guard<std::mutex> g(liveLock);
    if (!live.erase((Mesh*)handle)) return fail("DeleteTriangleMesh", "unknown mesh handle");
    delete (Mesh*)handle;
}

// Replaces the mesh geometry; on invalid input the mesh stays as it was.
EXPORT void at2m_UpdateTriangleMesh(void* handle, ArrayF vertices, ArrayI triangles) {
    Mesh* m = find(handle, "UpdateTriangleMesh");
    Mesh n;
    if (m && load(n, vertices, triangles, "UpdateTriangleMesh")) *m = std::move(n);
}

EXPORT void at2m_ReadTriangleMeshVertexPosition(void* handle, ArrayF* out) {
    clear(out);
    Mesh* m = find(handle, "ReadTriangleMeshVertexPosition");
    if (m && out) put(out, m->v, 3);
}

EXPORT void at2m_ReadTriangleMeshVertexNormals(void* handle, ArrayF* out) {
    clear(out);
    Mesh* m = find(handle, "ReadTriangleMeshVertexNormals");
    if (m && out) put(out, normals(*m), 3);
}

EXPORT void at2m_ReadTriangleMeshTriangleIndices(void* handle, ArrayI* out) {
    clear(out);
    Mesh* m = find(handle, "ReadTriangleMeshTriangleIndices");
    if (m && out) put(out, m->t, 3);
}

// The vertices on border edges, ascending.
EXPORT void at2m_ReadTriangleMeshVertexBorder(void* handle, ArrayI* out) {
    clear(out);
    Mesh* m = find(handle, "ReadTriangleMeshVertexBorder");
    if (!m || !out) return;
    std::vector<char> on(m->nv(), 0);
    for (auto& e : borderEdges(*m)) on[e.first] = on[e.second] = 1;
    std::vector<int> s;
    for (int v = 0; v < m->nv(); v++) if (on[v]) s.push_back(v);
    put(out, s, 1);
}

EXPORT void at2m_DeleteOutputArrayFloat32(ArrayF a) { free(a.item_data); }

EXPORT void at2m_DeleteOutputArrayInt32(ArrayI a) { free(a.item_data); }

// ---- Editing/Selection.cs ----

// The triangles whose three vertices are all selected, ascending.
EXPORT void at2m_TriangleMeshSelectionVertexToFaceStrict(void* handle, ArrayI in, ArrayI* out) {
    const char* fn = "TriangleMeshSelectionVertexToFaceStrict";
    clear(out);
    Mesh* m = find(handle, fn);
    std::vector<int> s;
    if (!m || !out || !selection(in, m->nv(), s, fn)) return;
    std::vector<char> f = flags(s, m->nv());
    std::vector<int> r;
    for (size_t i = 0; i < m->t.size(); i += 3)
        if (f[m->t[i]] && f[m->t[i + 1]] && f[m->t[i + 2]]) r.push_back((int)(i / 3));
    put(out, r, 1);
}

// ---- Editing/Topology.cs ----

// Removes the selected vertices and every triangle using one of them.
EXPORT void at2m_DeleteTriangleMeshVertices(void* handle, ArrayI sel) {
    Mesh* m = find(handle, "DeleteTriangleMeshVertices");
    std::vector<int> s;
    if (!m || !selection(sel, m->nv(), s, "DeleteTriangleMeshVertices")) return;
    std::vector<char> keepV = flags(s, m->nv());
    for (char& k : keepV) k = !k;
    compact(*m, keepV, std::vector<char>(m->t.size() / 3, 1));
}

// Removes the selected triangles and the vertices only they used.
EXPORT void at2m_DeleteTriangleMeshTriangles(void* handle, ArrayI sel) {
    Mesh* m = find(handle, "DeleteTriangleMeshTriangles");
    std::vector<int> s;
    if (!m || !selection(sel, (int)(m->t.size() / 3), s, "DeleteTriangleMeshTriangles")) return;
    std::vector<char> keepT = flags(s, (int)(m->t.size() / 3));
    for (char& k : keepT) k = !k;
    removeTriangles(*m, keepT);
}

// Removes the connected pieces with fewer than `definition` triangles, as DeleteTriangleMeshTriangles would.
EXPORT void at2m_DeleteTriangleMeshArtifacts(void* handle, int definition) {
    Mesh* m = find(handle, "DeleteTriangleMeshArtifacts");
    if (!m) return;
    int count;
    std::vector<int> piece = pieces(m->t, m->nv(), count), size(count, 0);
    for (size_t i = 0; i < m->t.size(); i += 3) size[piece[m->t[i]]]++;
    std::vector<char> keepT(m->t.size() / 3);
    for (size_t i = 0; i < m->t.size(); i += 3) keepT[i / 3] = size[piece[m->t[i]]] >= definition;
    removeTriangles(*m, keepT);
}

// Closes the hole whose border loop the selected vertices form: every border edge with both ends
// selected gets a triangle, wound like its neighbour, to one new vertex at the centroid of those ends.
EXPORT void at2m_RepairTriangleMeshFillHole(void* handle, ArrayI sel) {
    const char* fn = "RepairTriangleMeshFillHole";
    Mesh* m = find(handle, fn);
    std::vector<int> s;
    if (!m || !selection(sel, m->nv(), s, fn)) return;
    std::vector<char> f = flags(s, m->nv()), ends(m->nv(), 0);
    std::vector<std::pair<int, int>> fan;
    for (auto& e : borderEdges(*m))
        if (f[e.first] && f[e.second]) fan.push_back(e), ends[e.first] = ends[e.second] = 1;
    if (fan.empty()) return fail(fn, "no border edge between selected vertices");
    float c[3] = {0, 0, 0};
    int n = 0, centre = m->nv();
    for (int v = 0; v < m->nv(); v++)
        if (ends[v]) { n++; for (int k = 0; k < 3; k++) c[k] += m->v[3 * v + k]; }
    for (int k = 0; k < 3; k++) m->v.push_back(c[k] / n);
    for (auto& e : fan) m->t.insert(m->t.end(), {e.second, e.first, centre});
}

// ---- Editing/SculptShape.cs ----

// Moves each selected vertex by its weight: along its normal (+1), against it (-1), or toward
// the average of its neighbours (0). Directions come from the mesh before the call. Writes all
// vertex positions afterwards to `out`.
static void sculpt(void* handle, const ArrayI& sel, const ArrayF& w, ArrayF* out, int mode, const char* fn) {
    clear(out);
    Mesh* m = find(handle, fn);
    std::vector<int> s;
    if (!m || !selection(sel, m->nv(), s, fn)) return;
    if (!valid(w, 1) || w.item_count != sel.item_count) return fail(fn, "need one weight per selected vertex");
    std::vector<float> d = mode ? normals(*m) : towardNeighbours(*m), p = m->v;
    float sign = mode < 0 ? -1.f : 1.f;
    for (size_t i = 0; i < s.size(); i++)
        for (int k = 0; k < 3; k++)
            m->v[3 * s[i] + k] = p[3 * s[i] + k] + sign * w.item_data[i] * d[3 * s[i] + k];
    if (out) put(out, m->v, 3);
}

EXPORT void at2m_ExpandTriangleMeshAccumulateNormals(void* handle, ArrayI sel, ArrayF w, ArrayF* out) {
    sculpt(handle, sel, w, out, 1, "ExpandTriangleMeshAccumulateNormals");
}

EXPORT void at2m_ContractTriangleMeshAccumulateNormals(void* handle, ArrayI sel, ArrayF w, ArrayF* out) {
    sculpt(handle, sel, w, out, -1, "ContractTriangleMeshAccumulateNormals");
}

EXPORT void at2m_SmoothTriangleMesh(void* handle, ArrayI sel, ArrayF w, ArrayF* out) {
    sculpt(handle, sel, w, out, 0, "SmoothTriangleMesh");
}

// ---- Special/ToothSegmentation.cs ----

// Connected pieces: the one with most triangles is Gum (1); the others are teeth, typed by their
// centroid's x, ascending: upper jaw (direction Up) 2..17 (FDI 18..28), otherwise lower jaw 18..33
// (FDI 48..38), Unknown (0) after the 16th. A non-empty selection keeps as teeth only pieces holding a selected vertex; the
// other pieces become Gum. Vertices of no triangle get piece -1 and Unknown.
EXPORT void at2m_StartSegmentation(MeshInfo mi, VertexInfo vi, TriangleInfo ti, SegmentationInfo* out) {
    const char* fn = "StartSegmentation";
    if (!out) return fail(fn, "no output");
    *out = SegmentationInfo{};
    int nv = (int)vi.vertexcount;
    if ((vi.vertexcount && !vi.vertexdata) || (ti.trianglecount && !ti.indexdata) || (mi.selectioncount && !mi.selection))
        return fail(fn, "missing data");
    std::vector<unsigned> t(ti.indexdata, ti.indexdata + 3 * (size_t)ti.trianglecount), s(mi.selection, mi.selection + mi.selectioncount);
    if (nv < 0 || !inRange(t, nv) || !inRange(s, nv)) return fail(fn, "index out of range");
    int count;
    std::vector<int> piece = pieces(std::vector<int>(t.begin(), t.end()), nv, count), size(count, 0), n(count, 0);
    std::vector<double> x(count, 0);
    for (size_t i = 0; i < t.size(); i += 3) size[piece[t[i]]]++;
    for (int v = 0; v < nv; v++)
        if (piece[v] >= 0) x[piece[v]] += vi.vertexdata[3 * v], n[piece[v]]++;
    int gum = (int)(std::max_element(size.begin(), size.end()) - size.begin());
    std::vector<char> chosen(count, s.empty());
    for (unsigned v : s) if (piece[v] >= 0) chosen[piece[v]] = 1;
    std::vector<int> teeth;
    for (int p = 0; p < count; p++) if (p != gum && chosen[p]) teeth.push_back(p);
    std::stable_sort(teeth.begin(), teeth.end(), [&](int a, int b) { return x[a] / n[a] < x[b] / n[b]; });
    std::vector<unsigned> type(count, 1);
    for (size_t k = 0; k < teeth.size(); k++) type[teeth[k]] = k < 16 ? (mi.direction == 0 ? 2 : 18) + k : 0;
    out->vertexcount = nv;
    out->segmentcount = count;
    if (nv == 0) return;
    out->segmentnumber = (int*)malloc(nv * sizeof(int));
    out->segmenttype = (unsigned*)malloc(nv * sizeof(unsigned));
    for (int v = 0; v < nv; v++) {
        out->segmentnumber[v] = piece[v];
        out->segmenttype[v] = piece[v] >= 0 ? type[piece[v]] : 0;
    }
}

// Frees what StartSegmentation allocated and clears the struct. Takes the pointer that the C#
// declaration passes (the decorated name says by value; Windows x64 passes such a struct as a
// pointer to a copy, so the two agree there).
EXPORT void at2m_DeleteSegmentationInfo(SegmentationInfo* s) {
    if (!s) return;
    free(s->segmentnumber);
    free(s->segmenttype);
    free(s->segmentmatrix);
    *s = SegmentationInfo{};
}
