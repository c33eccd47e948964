-- The terminology store, as DbCodeCheckerHelper's SQL reads it (SQLite).
CREATE TABLE tbl_conceptqry (
    code TEXT, codeSystem TEXT, codeSystemVersion TEXT, displayName TEXT, referenceSet TEXT,
    caseSensitive TEXT, associationCode TEXT, associationDesc TEXT, effectiveTime TEXT);
CREATE TABLE tbl_codeSystems (CodeSystem TEXT, CodeSystemVersion TEXT);
